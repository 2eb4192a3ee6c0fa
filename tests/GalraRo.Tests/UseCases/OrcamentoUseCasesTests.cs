/*
 * Tests the quote use cases by calling each use case's Executar directly, with every collaborator
 * given as a Castle DynamicProxy interface proxy whose answer comes from a lambda that also
 * records the input it got. The quote wraps an OrcamentoMotorFalso, so the use cases' calls on the
 * engine object (totals JSON, item list JSON, batch adds, item lookup) land in that object's
 * properties, where the tests set and check them. The constructor turns both FenixConfig flags
 * off, registers a FenixContext and a thread credential under one session id, and installs
 * repository proxies that answer null. Dispose clears the repositories and the thread context and
 * puts the flags back. Parameters come from a dictionary that each test fills before it calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Castle.DynamicProxy;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.DefinirQuantidadeUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.IncrementarQuantidadeMenorFracaoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItemUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItensUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarTotaisOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarAlertasEntregaPendenteUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaEstoqueProdutoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaItensUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.CalcularTotaisSolicitadosTotaisPendentesUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.ObterListaItensAtualizadaUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Core;
using GalraRo.Core.Contexts;
using GalraRo.Core.Security.Credentials;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Integracao.Fenix;
using GalraRo.Produto.Contratos;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Venda;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento;
using Newtonsoft.Json;
using NHibernate;
using Xunit;

namespace GalraRo.Tests.UseCases
{
    using Orcamento = GalraRo.Entidades.Venda.Orcamento.Orcamento;

    /// <summary>A Fenix object as the use cases reach it through InvokeContext: the logs it is read for.</summary>
    public class ObjetoFenixFalso
    {
        public string LogUsuario { get; set; }
        public string LogAviso { get; set; }
        public string Log { get; set; }
        /// <summary>
        /// Both methods answer null and keep no state, so calling them has no effect a test could
        /// see.
        /// </summary>
        public object LimparLogErro() => null;
        public object DefinirTipoRetornoDados(string tipo) => null;
    }

    /// <summary>
    /// ObterTotais hands back whatever JSON a test last stored in Totais. oItens is created once
    /// per engine object, and xUnit builds a new test class instance for each test, so every test
    /// starts with an empty Lotes.
    /// </summary>
    public class OrcamentoMotorFalso : ObjetoFenixFalso
    {
        public string Totais { get; set; }
        public string ObterTotais() => Totais;
        public ItensMotorFalsos oItens { get; } = new ItensMotorFalsos();
    }

    /// <summary>
    /// ObterPorId ignores the identifier and always returns the one Item, so every item lookup in a
    /// test reaches the same ItemMotorFalso.
    /// </summary>
    public class ItensMotorFalsos : ObjetoFenixFalso
    {
        public ItemMotorFalso Item { get; } = new ItemMotorFalso();
        public List<string> Lotes { get; } = new List<string>();
        public object ObterPorId(int identificador) => Item;
        public object AdicionarVarios(string produtos, string ambiente) { Lotes.Add(produtos + " @" + ambiente); return null; }
        public string Lista { get; set; }
        /// <summary>
        /// The list JSON is returned whatever completo says. The AtualizarListaItens test stores a
        /// one-item array here.
        /// </summary>
        public string ObterListaItens(bool completo) => Lista;
        public int nTamanhoDaPagina { get; set; }
        public int nNumeroDaPagina { get; set; }
    }

    public class ItemMotorFalso : ObjetoFenixFalso
    {
        /// <summary>
        /// Nullable, so a quantity that was never written stays null and can be told apart from
        /// zero. The DefinirQuantidade test expects 7 here.
        /// </summary>
        public double? nQuantidade { get; set; }
        public int Encomenda { get; set; }
        /// <summary>
        /// Returns whatever the test stored. Setting Encomenda to 1 goes with
        /// item.VendaSobEncomenda becoming true in the DefinirQuantidade test.
        /// </summary>
        public int ObterEncomenda() => Encomenda;
    }

    /// <summary>
    /// Parallelization is disabled for this collection because the tests swap process-wide statics
    /// (FenixConfig flags, DomainBase repositories, the thread context).
    /// </summary>
    [CollectionDefinition(nameof(OrcamentoUseCasesTests), DisableParallelization = true)]
    public class ColecaoCasosDeUso { }

    /// <summary>
    /// The quote use cases with their collaborators given through their interfaces, as AdicionarItensWrapper joins them;
    /// the quote's Fenix object and repositories are faked. Runs alone: FenixConfig and the repositories are process-wide.
    /// </summary>
    [Collection(nameof(OrcamentoUseCasesTests))]
    public class OrcamentoUseCasesTests : IDisposable
    {
        /// <summary>
        /// The same id goes to the registered FenixContext and to the thread's UserCredential,
        /// which ties the two together.
        /// </summary>
        private const int Sessao = 9401;
        private readonly OrcamentoMotorFalso _motor = new OrcamentoMotorFalso();
        private readonly Orcamento _orcamento;
        /// <summary>
        /// Passed as the session argument of every use case. No test opens a database session.
        /// </summary>
        private readonly ISession _sessao = null;
        /// <summary>
        /// Read by the Parametros proxy at call time. A key a test never set reads as "".
        /// </summary>
        private readonly Dictionary<string, string> _parametros = new Dictionary<string, string>();
        /// <summary>
        /// The two flags as they were before the constructor turned them off, kept so Dispose can
        /// restore them.
        /// </summary>
        private readonly (bool wrapper, bool sta) _configuracao;

        public OrcamentoUseCasesTests()
        {
            _configuracao = (FenixConfig.UsarFenixWrapper, FenixConfig.UsarSTA);
            FenixConfig.UsarFenixWrapper = false;
            FenixConfig.UsarSTA = false;
            // GetUninitializedObject builds the context without running any constructor. Every
            // field stays at its default, and only IdSessao is set.
            var contexto = (FenixContext)FormatterServices.GetUninitializedObject(typeof(FenixContext));
            contexto.IdSessao = Sessao;
            FenixSession.Add(contexto);
            ThreadContext.AddUserCredential(new UserCredential { SessionId = Sessao });
            // The quote reloads its own items through its repositories: nothing changed in the engine.
            DomainBase<Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository = Falso<IOrcamentoRepository>(_ => null);
            // Every call on this repository proxy answers null, whatever the method.
            DomainBaseRepository<Pedido, IPedidoRepository>.Repository = Falso<IPedidoRepository>(_ => null);
            // The quote runs on _motor. Branch "01" is what the stock test expects in each stock
            // request.
            _orcamento = new Orcamento((object)_motor) { Filial = new FilialOrcamento { Codigo = "01" } };
        }

        /// <summary>
        /// Static state is cleared in the reverse of the constructor's order, and the saved flags
        /// are restored last.
        /// </summary>
        public void Dispose()
        {
            DomainBase<Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository = null;
            DomainBaseRepository<Pedido, IPedidoRepository>.Repository = null;
            ThreadContext.RemoveCurrent();
            (FenixConfig.UsarFenixWrapper, FenixConfig.UsarSTA) = _configuracao;
        }

        /// <summary>
        /// Sets ReturnValue from the lambda and never proceeds, so the proxy needs no target
        /// object. Whatever the lambda returns must be assignable to the called method's return
        /// type.
        /// </summary>
        private class Interceptador : Castle.DynamicProxy.IInterceptor
        {
            private readonly Func<IInvocation, object> _resposta;
            public Interceptador(Func<IInvocation, object> resposta) => _resposta = resposta;
            public void Intercept(IInvocation invocation) => invocation.ReturnValue = _resposta(invocation);
        }

        /// <summary>
        /// A new ProxyGenerator is built for each proxy, and the proxy implements T with no target
        /// behind it.
        /// </summary>
        private static T Falso<T>(Func<IInvocation, object> resposta) where T : class =>
            new ProxyGenerator().CreateInterfaceProxyWithoutTarget<T>(new Interceptador(resposta));

        private static ResultadoOperacao<T> Ok<T>(T valor) => ResultadoOperacao<T>.Sucesso(valor);

        /// <summary>
        /// Each read of this property builds a new proxy. The lambda reads _parametros at
        /// invocation, so a dictionary change made between two Executar calls takes effect.
        /// Arguments[0] is the parameter name. For Igual the looked-up value is compared with the
        /// argument third from the end: with "S" stored and "S" passed there the answer is true,
        /// while an unset key gives "" and compares false. Every other method returns a successful
        /// ObterParametroOutput1 carrying the value.
        /// </summary>
        private IObterParametro Parametros => Falso<IObterParametro>(i =>
        {
            var valor = _parametros.TryGetValue((string)i.Arguments[0], out var v) ? v : "";
            return i.Method.Name == nameof(IObterParametro.Igual) ? (object)(valor == (string)i.Arguments[i.Arguments.Length - 3]) : Ok(new ObterParametroOutput1 { Valor = valor });
        });

        /// <summary>
        /// Records the quote each call received and answers with the orcamento given here, which
        /// may be a different object. That lets a test check which of the two quotes a use case
        /// passes on.
        /// </summary>
        private static IAtualizarTotaisOrcamento TotaisDevolvendo(Orcamento orcamento, List<Orcamento> chamadas) =>
            Falso<IAtualizarTotaisOrcamento>(i => { chamadas.Add(((AtualizarTotaisOrcamentoInput)i.Arguments[0]).Orcamento); return Ok(new AtualizarTotaisOrcamentoOutput { Orcamento = orcamento }); });

        /// <summary>
        /// Always answers with the same list instance, so the tests can check identity with
        /// Assert.Same.
        /// </summary>
        private static IAtualizarListaItens ListaDevolvendo(IList<ItemOrcamento> itens) =>
            Falso<IAtualizarListaItens>(_ => Ok(new AtualizarListaItensOutput { Itens = itens }));

        [Fact]
        public void AdicionarItem_ProdutoRepetidoSomaAQuantidadeNaUltimaLinhaDoProduto()
        {
            var primeira = new ItemOrcamento(_orcamento) { Codigo = "P1", Quantidade = 1 };
            var ultima = new ItemOrcamento(_orcamento) { Codigo = "P1", Quantidade = 2 };
            var itens = new List<ItemOrcamento> { primeira, ultima };
            IncrementarQuantidadeMenorFracaoInput incremento = null;
            var incrementar = Falso<IIncrementarQuantidadeMenorFracao>(i =>
            {
                incremento = (IncrementarQuantidadeMenorFracaoInput)i.Arguments[0];
                return Ok(new IncrementarQuantidadeMenorFracaoOutput { ItemOrcamento = incremento.ItemOrcamento, Orcamento = incremento.Orcamento });
            });

            // Arguments follow Executar's parameter order, and null fills each collaborator the
            // test supplies nothing for. The product P1 repeats and AcaoProdutoRepetido asks for
            // the quantity to be incremented.
            var resultado = new AdicionarItem().Executar(
                new AdicionarItemInput { Orcamento = _orcamento, Sistema = SistemaMU.MicroWeb, Produto = new CriarItemOrcamentoContract { Codigo = "P1", Quantidade = 3, AcaoProdutoRepetido = AcaoProdutoRepetido.IncrementarQuantidade } },
                Falso<IObterListaItensAtualizada>(_ => Ok(new ObterListaItensAtualizadaOutput { Itens = itens })), ListaDevolvendo(itens),
                null, Parametros, null, _sessao, null, null, null, incrementar, null, null, null);

            Assert.False(resultado.Falhou, resultado.Erro?.MensagemTecnica);
            // Both lines hold P1, and the increment must go to the later one (quantity 2), not the
            // first.
            Assert.Same(ultima, incremento.ItemOrcamento);
            // The whole requested quantity of 3 is what gets incremented.
            Assert.Equal(3, incremento.QuantAdicionar);
            // The quote's item list is replaced by the list the refresh answered.
            Assert.Same(itens, resultado.Valor.Orcamento._itensOrcamento);
        }

        [Fact]
        public void AdicionarItens_JuntaOsProdutosNumaChamadaAoMotorEAtualizaOsTotaisUmaVez()
        {
            var itens = new List<ItemOrcamento> { new ItemOrcamento(_orcamento) { Codigo = "A" } };
            var totais = new List<Orcamento>();
            var produtos = new List<CriarItemOrcamentoContract>
            {
                new CriarItemOrcamentoContract { Codigo = "A", Quantidade = 2, TipoEntregaPedido = "X", Ambiente = "Sala" },
                new CriarItemOrcamentoContract { Codigo = "B", Quantidade = 1, TipoEntregaPedido = "Y", Ambiente = "Cozinha" }
            };

            // No IAdicionarItem is given, so the two products can only reach the engine through
            // the batch call.
            var resultado = new AdicionarItens().Executar(new AdicionarItensInput { Orcamento = _orcamento, Produtos = produtos, Sistema = SistemaMU.NENHUM },
                null, TotaisDevolvendo(_orcamento, totais), null, ListaDevolvendo(itens), null, Parametros, null, _sessao, null, null, null, null, null, null);

            Assert.False(resultado.Falhou, resultado.Erro?.MensagemTecnica);
            // Products are joined with "|", each as code;quantity;delivery type. Only "Sala", the
            // first product's environment, appears after " @", and there is a single entry, so the
            // engine is called once.
            Assert.Equal(new[] { "A;2;X|B;1;Y @Sala" }, _motor.oItens.Lotes);
            Assert.Same(itens, _orcamento._itensOrcamento);
            // The totals use case ran once, with the original quote.
            Assert.Equal(new[] { _orcamento }, totais);
        }

        [Fact]
        public void AdicionarItens_ComPrecoESemSistemaAdicionaCadaProdutoSozinhoNoOrcamento()
        {
            var recebidos = new List<AdicionarItemInput>();
            var adicionar = Falso<IAdicionarItem>(i =>
            {
                var entrada = (AdicionarItemInput)i.Arguments[0];
                recebidos.Add(entrada);
                return Ok(new AdicionarItemOutput { Orcamento = entrada.Orcamento });
            });
            var totais = new List<Orcamento>();
            var produtos = new List<CriarItemOrcamentoContract> { new CriarItemOrcamentoContract { Codigo = "A", Preco = 9.9 }, new CriarItemOrcamentoContract { Codigo = "B" } };

            // DefinirPreco is set, so each product goes through the IAdicionarItem proxy rather
            // than the engine batch.
            var resultado = new AdicionarItens().Executar(new AdicionarItensInput { Orcamento = _orcamento, Produtos = produtos, Sistema = SistemaMU.NENHUM, DefinirPreco = true },
                adicionar, TotaisDevolvendo(_orcamento, totais), null, null, null, Parametros, null, _sessao, null, null, null, null, null, null);

            Assert.False(resultado.Falhou, resultado.Erro?.MensagemTecnica);
            Assert.Equal(new[] { "A", "B" }, recebidos.Select(e => e.Produto.Codigo));
            // Each single add receives the same quote with DefinirPrecos on and AtualizarTotais
            // off, leaving the totals to the one call checked below.
            Assert.All(recebidos, e => Assert.True(e.Orcamento == _orcamento && e.DefinirPrecos && !e.AtualizarTotais));
            Assert.Empty(_motor.oItens.Lotes);
            Assert.Single(totais);
        }

        [Fact]
        public void AtualizarListaItens_PassaOOrcamentoEOSistemaAosAlertasDeEntregaPendente()
        {
            // The engine answers a JSON array of one item, which the use case turns into
            // ItemOrcamento objects.
            _motor.oItens.Lista = "[{\"Identificador\":1,\"Codigo\":\"P1\"}]";
            var alertas = new List<AtualizarAlertasEntregaPendenteInput>();
            // With nothing to flag, the alerts answer no quote.
            var atualizarAlertas = Falso<IAtualizarAlertasEntregaPendente>(i =>
            {
                alertas.Add((AtualizarAlertasEntregaPendenteInput)i.Arguments[0]);
                return Ok(new AtualizarAlertasEntregaPendenteOutput());
            });
            var entrada = new AtualizarListaItensInput { Orcamento = _orcamento, Sistema = SistemaMU.MicroWeb };

            // The argument after the session is the alerts use case; the last collaborator is left
            // null.
            var resultado = new AtualizarListaItens().Executar(entrada, _sessao, atualizarAlertas, Parametros, null);

            Assert.False(resultado.Falhou, resultado.Erro?.MensagemTecnica);
            Assert.Equal(new[] { "P1" }, resultado.Valor.Itens.Select(i => i.Codigo));
            // The alerts received exactly one call, with the input's quote and system.
            Assert.Equal(new[] { (_orcamento, SistemaMU.MicroWeb) }, alertas.Select(a => (a.Orcamento, a.Sistema)));
            // The input's quote is still the same object after the call.
            Assert.Same(_orcamento, entrada.Orcamento);
        }

        [Fact]
        public void DefinirQuantidade_GravaNoItemENoMotorEDevolveOOrcamentoDosTotais()
        {
            var item = new ItemOrcamento(_orcamento) { Identificador = 5, Quantidade = 2 };
            // A separate quote on the same engine, so Assert.Same can show that the result carries
            // the quote the totals answered.
            var recalculado = new Orcamento((object)_motor);
            var totais = new List<Orcamento>();
            // With Encomenda at 1 on the engine item, the item is expected to come out with
            // VendaSobEncomenda true.
            _motor.oItens.Item.Encomenda = 1;

            var resultado = new DefinirQuantidade().Executar(new DefinirQuantidadeInput { Orcamento = _orcamento, ItemOrcamento = item, Quantidade = 7 },
                TotaisDevolvendo(recalculado, totais), null, Parametros, _sessao);

            Assert.False(resultado.Falhou, resultado.Erro?.MensagemTecnica);
            Assert.Equal(7, item.Quantidade);
            // The engine item reached through ObterPorId also receives the quantity 7.
            Assert.Equal(7, _motor.oItens.Item.nQuantidade);
            Assert.True(item.VendaSobEncomenda);
            // Totals were recalculated from the quote as given, and the result carries
            // recalculado.
            Assert.Equal(new[] { _orcamento }, totais);
            Assert.Same(recalculado, resultado.Valor.Orcamento);

            // Without a quantity nothing changes and the error comes back as the result.
            var semQuantidade = new DefinirQuantidade().Executar(new DefinirQuantidadeInput { Orcamento = _orcamento, ItemOrcamento = item },
                TotaisDevolvendo(recalculado, totais), null, Parametros, _sessao);
            // The input has no quantity, and Executar answers a failed result rather than
            // throwing.
            Assert.True(semQuantidade.Falhou);
            Assert.Equal(7, item.Quantidade);
            // totals still holds only the first call, so a failed call does not recalculate.
            Assert.Single(totais);
        }

        [Theory]
        [InlineData(0, 0.5, 3.5)]
        [InlineData(2, 0.5, 5)]
        [InlineData(0, null, 4)]
        public void IncrementarQuantidadeMenorFracao_PassoDeUmViraAMenorFracaoDeVenda(double adicionar, double? menorFracao, double esperada)
        {
            // The item starts at quantity 3. Each data row traces a case: adding 0 with a fraction
            // of 0.5 gives 3.5; an explicit 2 gives 5 and ignores the fraction; adding 0 with no
            // fraction steps by 1 and gives 4.
            var item = new ItemOrcamento(_orcamento) { Quantidade = 3, MenorFracaoVenda = menorFracao };
            DefinirQuantidadeInput definida = null;
            var definir = Falso<IDefinirQuantidade>(i =>
            {
                definida = (DefinirQuantidadeInput)i.Arguments[0];
                return Ok(new DefinirQuantidadeOutput { ItemOrcamento = definida.ItemOrcamento, Orcamento = definida.Orcamento });
            });

            var resultado = new IncrementarQuantidadeMenorFracao().Executar(
                new IncrementarQuantidadeMenorFracaoInput { Orcamento = _orcamento, ItemOrcamento = item, QuantAdicionar = adicionar }, definir, null, null, _sessao, Parametros);

            // IDefinirQuantidade receives the new total quantity, not the increment.
            Assert.Equal(esperada, definida.Quantidade);
            Assert.Same(item, resultado.Valor.ItemOrcamento);
            Assert.Same(_orcamento, resultado.Valor.Orcamento);
        }

        [Fact]
        public void AtualizarTotaisOrcamento_CopiaOsTotaisDoMotorECapturaOFreteLiberadoUmaVez()
        {
            // Engine totals used below: goods 100, freight 12.5, discount 10, total 102.5.
            _motor.Totais = JsonConvert.SerializeObject(new TotaisOrcamentoContract { ValorTotalMercadorias = 100, ValorFrete = 12.5, ValorDesconto = 10, ValorTotal = 102.5 });
            // Gives the quote a number and the AguardandoFaturamento status, the setting under
            // which FreteLiberado is checked to be captured.
            _orcamento.Numero = 4711;
            _orcamento.SituacaoLiberado = GalraRo.Comum.SituacaoVenda.AguardandoFaturamento;
            var vistos = new List<(double mercadorias, double desconto, double totalMotor)>();
            var calcular = Falso<ICalcularTotaisSolicitadosTotaisPendentes>(i =>
            {
                var entrada = (CalcularTotaisSolicitadosTotaisPendentesInput)i.Arguments[0];
                vistos.Add((entrada.Orcamento.ValorTotalMercadorias, entrada.Orcamento.ValorDesconto, entrada.Totais.ValorTotal));
                return Ok(new CalcularTotaisSolicitadosTotaisPendentesOutput { Orcamento = entrada.Orcamento });
            });

            var resultado = new AtualizarTotaisOrcamento().Executar(new AtualizarTotaisOrcamentoInput { Orcamento = _orcamento }, calcular, Parametros, _sessao);

            Assert.Same(_orcamento, resultado.Valor.Orcamento);
            // When the pending calculation runs, the quote already holds the goods value of 100
            // but its discount is still 0. Goods are copied before that call, and the discount
            // only afterwards.
            Assert.Equal(new[] { (100d, 0d, 102.5d) }, vistos);
            Assert.Equal(10, _orcamento.ValorDesconto);
            Assert.Equal(102.5, _orcamento.ValorTotal);
            // The first freight seen, 12.5, is kept as FreteLiberado.
            Assert.Equal(12.5, _orcamento.FreteLiberado);

            _motor.Totais = JsonConvert.SerializeObject(new TotaisOrcamentoContract { ValorFrete = 30 });
            new AtualizarTotaisOrcamento().Executar(new AtualizarTotaisOrcamentoInput { Orcamento = _orcamento }, calcular, Parametros, _sessao);
            Assert.Equal(30, _orcamento.ValorFrete);
            // A second run copies the new freight of 30 but leaves FreteLiberado at 12.5.
            Assert.Equal(12.5, _orcamento.FreteLiberado);
        }

        [Fact]
        public void CalcularTotaisSolicitadosTotaisPendentes_SomaSolicitadoEPendenteSoComOParametroLigado()
        {
            _orcamento._itensOrcamento = new List<ItemOrcamento>
            {
                // 10 x 2 requested of 3, IPI 10.00 spread per unit: 20 + 6.66.
                new ItemOrcamento(_orcamento) { PrecoProduto = 10, Quantidade = 3, QuantidadeSolicitada = 2, ValorIPI = 10 },
                // 4 x 1 pending, nothing requested.
                new ItemOrcamento(_orcamento) { PrecoProduto = 4, Quantidade = 1, QuantidadePendente = 1 }
            };
            var entrada = new CalcularTotaisSolicitadosTotaisPendentesInput
            {
                Orcamento = _orcamento,
                Totais = new TotaisOrcamentoContract { ValorDesconto = 1, ValorFrete = 5, ValorAcrescimoFinanceiro = 2 }
            };
            // Pending totals are only expected while this parameter is "S", as the last step of
            // the test shows.
            _parametros["ACEITAR_PRODUTO_SEM_ESTOQUE"] = "S";

            _parametros["EXIBIR_QUANTIDADE_PENDENTE_ORCAMENTO"] = "N";
            new CalcularTotaisSolicitadosTotaisPendentes().Executar(entrada, Parametros, _sessao);
            // With the display parameter off, the requested total stays at 0.
            Assert.Equal(0, _orcamento.ValorTotalSolicitado);

            _parametros["EXIBIR_QUANTIDADE_PENDENTE_ORCAMENTO"] = "S";
            var resultado = new CalcularTotaisSolicitadosTotaisPendentes().Executar(entrada, Parametros, _sessao);

            Assert.False(resultado.Falhou, resultado.Erro?.MensagemTecnica);
            // 10 x 2 = 20, plus the IPI share of 10 / 3 x 2 = 6.666…, which counts as 6.66. Then
            // the discount of 1 is subtracted and the freight of 5 and surcharge of 2 are added,
            // giving 32.66. Checking at 6 decimals shows the IPI share is cut to cents, not
            // rounded to 6.67.
            Assert.Equal(20 + 6.66 - 1 + 5 + 2, _orcamento.ValorTotalSolicitado, 6);
            // Pending is 4 x 1 plus the surcharge of 2, which gives 6. The discount and freight
            // count only toward the requested total.
            Assert.Equal(4 + 2, _orcamento.ValorTotalPendente, 6);

            // Without sale from missing stock nothing counts as pending, not even the financial surcharge.
            _parametros["ACEITAR_PRODUTO_SEM_ESTOQUE"] = "N";
            new CalcularTotaisSolicitadosTotaisPendentes().Executar(entrada, Parametros, _sessao);
            Assert.Equal(0, _orcamento.ValorTotalPendente);
        }

        [Fact]
        public void CalcularTotaisSolicitadosTotaisPendentes_PrecoEmCentavosNaoPerdeUmCentavo()
        {
            // 0.29 x 1 requested is 0.29, though 0.29 * 100 as a double lies just below 29.
            _orcamento._itensOrcamento = new List<ItemOrcamento> { new ItemOrcamento(_orcamento) { PrecoProduto = 0.29, Quantidade = 1, QuantidadeSolicitada = 1 } };
            var entrada = new CalcularTotaisSolicitadosTotaisPendentesInput { Orcamento = _orcamento, Totais = new TotaisOrcamentoContract() };
            _parametros["EXIBIR_QUANTIDADE_PENDENTE_ORCAMENTO"] = "S";

            new CalcularTotaisSolicitadosTotaisPendentes().Executar(entrada, Parametros, _sessao);

            // The cents are cut down, as 6.66 showed in the test before. This check keeps 0.29
            // from becoming 0.28.
            Assert.Equal(0.29, _orcamento.ValorTotalSolicitado, 6);
        }

        [Fact]
        public void ObterListaItensAtualizada_PreencheOEstoqueDeCadaItemPelaFilialDoOrcamentoForaDoEstoque()
        {
            var itens = new List<ItemOrcamento> { new ItemOrcamento(_orcamento), new ItemOrcamento(_orcamento) };
            var filiaisPedidas = new List<string>();
            var estoque = Falso<IObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento>(i =>
            {
                filiaisPedidas.Add(((ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoInput)i.Arguments[0]).FilialOrcamento);
                return Ok(new ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoOutput { ProdutoFiliais = new ProdutoFiliaisContract() });
            });
            // Builds a new use case on each call, with a real AtualizarListaEstoqueProduto and the
            // stock proxy, and returns the items from the result.
            Func<SistemaMU, IList<ItemOrcamento>> obter = sistema => new ObterListaItensAtualizada().Executar(
                new ObterListaItensAtualizadaInput { Orcamento = _orcamento, Sistema = sistema }, ListaDevolvendo(itens), null, Parametros, null, _sessao,
                new AtualizarListaEstoqueProduto(), estoque, null).Valor.Itens;

            Assert.Same(itens, obter(SistemaMU.Estoque));
            // For SistemaMU.Estoque no stock request is made.
            Assert.Empty(filiaisPedidas);

            Assert.Same(itens, obter(SistemaMU.MicroWeb));
            // Two items make two requests, each carrying the quote's branch "01".
            Assert.Equal(new[] { "01", "01" }, filiaisPedidas);
            Assert.All(itens, i => Assert.NotNull(i.ListEstoqueProduto));
        }
    }
}
