/*
 * Drives OrcamentoRules against a quote built on an OrcamentoFenixFalso, whose methods return
 * fixed answers and record address and answer calls in Chamadas. Repositories are replaced by
 * Castle DynamicProxy interface proxies. The constructor saves both FenixConfig switches and turns
 * them off, registers an uninitialized FenixContext for session 9301, and puts a credential for
 * that session on the thread. Dispose clears the five static repository slots the tests set,
 * removes the thread context and restores the switches. Each test calls one rules method and
 * checks what reached the quote object, its item or the proxies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Castle.DynamicProxy;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Contexts;
using GalraRo.Core.Security.Credentials;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.CapacidadeCarga;
using GalraRo.Domain.Orcamento.Entities.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Comum;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Regras.Orcamento;
using Newtonsoft.Json;
using Xunit;

namespace GalraRo.Tests.Rules
{
    using Orcamento = GalraRo.Entidades.Venda.Orcamento.Orcamento;
    using SituacaoVenda = GalraRo.Comum.SituacaoVenda;

    /// <summary>The Fenix quote object as the rules reach it (its engine is the Fenix system): records what it is told.</summary>
    public class OrcamentoFenixFalso
    {
        /// <summary>
        /// Log members left null; ItensFenixFalsos and ItemFenixFalso carry the same four.
        /// </summary>
        public string LogUsuario { get; set; }
        public string LogAviso { get; set; }
        public string Log { get; set; }
        public object LimparLogErro() => null;

        /// <summary>
        /// ObterTotais hands back this string as is; the totals tests fill it with a serialized
        /// TotaisOrcamentoContract.
        /// </summary>
        public string Totais { get; set; }
        /// <summary>
        /// Each address definition and each question answer appends one line here, in call order,
        /// and the tests compare the whole list.
        /// </summary>
        public List<string> Chamadas { get; } = new List<string>();
        public ItensFenixFalsos oItens { get; } = new ItensFenixFalsos();
        /// <summary>
        /// Returns the quote object itself, so address calls made through oEndereco land in the
        /// same Chamadas list.
        /// </summary>
        public OrcamentoFenixFalso oEndereco => this;

        public object DefinirTipoRetornoDados(string tipo) => null;
        public string ObterTotais() => Totais;
        public object DefinirEnderecoEntrega(int codigo) { Chamadas.Add("Entrega " + codigo); return null; }
        public object DefinirEnderecoCobranca(int codigo) { Chamadas.Add("Cobranca " + codigo); return null; }
        public object DefinirEnderecoFaturamento(int codigo) { Chamadas.Add("Faturamento " + codigo); return null; }
        /// <summary>
        /// Records "code=answer", as in P1=True, and reports success.
        /// </summary>
        public object ResponderPerguntaValidacacao(string codigo, bool resposta) { Chamadas.Add(codigo + "=" + resposta); return true; }

        public double nPrazoMedio { get; set; }
        public string cSituacaoOrcamento { get; set; } = "1";
        public bool Gravar(int sequencialAlteracao) => true;
        public object ObterDescricaoSituacao() => null;
        /// <summary>
        /// Fixed order number 4711, which the release record in the SalvarOrcamento test is
        /// expected to carry.
        /// </summary>
        public int ObterNumeroPedido() => 4711;
        public double ObterSequencialAlteracao() => 1;
        public bool VerificarSeUtilizaDav() => false;
        public bool LimparPropriedades() => true;
    }

    public class ItensFenixFalsos
    {
        public string LogUsuario { get; set; }
        public string LogAviso { get; set; }
        public string Log { get; set; }
        public object LimparLogErro() => null;
        public ItemFenixFalso Item { get; } = new ItemFenixFalso();
        /// <summary>
        /// Any identifier returns the same single Item, so a test can read back what the rules
        /// wrote on it.
        /// </summary>
        public object ObterPorId(int identificador) => Item;
    }

    public class ItemFenixFalso
    {
        public string LogUsuario { get; set; }
        public string LogAviso { get; set; }
        public string Log { get; set; }
        public object LimparLogErro() => null;
        public string cTurnoEntrega { get; set; }
        public DateTime? dEntregaMarcada { get; set; }
        public DateTime? dPrevisaoEntrega { get; set; }
    }

    /// <summary>
    /// OrcamentoRules (the COM-side rules, FenixConfig.UsarFenixWrapper off) on a quote whose Fenix object is faked. The
    /// session's FenixContext is registered for the test user without its constructor, which would open the COM library.
    /// </summary>
    /// <summary>Runs alone: FenixConfig.UsarFenixWrapper is process-wide and the Fenix tests switch it on.</summary>
    [CollectionDefinition(nameof(OrcamentoRulesTests), DisableParallelization = true)]
    public class ColecaoRegras { }

    [Collection(nameof(OrcamentoRulesTests))]
    public class OrcamentoRulesTests : IDisposable
    {
        /// <summary>
        /// Session id shared by the registered FenixContext and the thread credential, which ties
        /// the test user to that context.
        /// </summary>
        private const int Sessao = 9301;
        private readonly OrcamentoRules _rules = new OrcamentoRules();
        private readonly OrcamentoFenixFalso _fenix = new OrcamentoFenixFalso();
        private readonly Orcamento _orcamento;
        /// <summary>
        /// The switch values found before the test; Dispose puts them back.
        /// </summary>
        private readonly (bool wrapper, bool sta) _configuracao;

        public OrcamentoRulesTests()
        {
            // Read before the switches are changed, so Dispose restores whatever other tests left.
            _configuracao = (FenixConfig.UsarFenixWrapper, FenixConfig.UsarSTA);
            FenixConfig.UsarFenixWrapper = false;
            FenixConfig.UsarSTA = false;
            _orcamento = new Orcamento((object)_fenix);
            // The context's fields keep their default values; only IdSessao is set.
            var contexto = (FenixContext)FormatterServices.GetUninitializedObject(typeof(FenixContext));
            contexto.IdSessao = Sessao;
            FenixSession.Add(contexto);
            ThreadContext.AddUserCredential(new UserCredential { SessionId = Sessao });
        }

        public void Dispose()
        {
            // The repositories are static slots; clearing them keeps one test's proxies from
            // answering calls in the next test.
            DomainBase<Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository = null;
            DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository = null;
            DomainBaseRepository<VendaPrazoMedio, IVendaPrazoMedioRepository>.Repository = null;
            DomainBaseRepository<Pedido, IPedidoRepository>.Repository = null;
            DomainBaseRepository<ControleLiberacao, IControleLiberacaoRepository>.Repository = null;
            // Undoes the credential added in the constructor.
            ThreadContext.RemoveCurrent();
            (FenixConfig.UsarFenixWrapper, FenixConfig.UsarSTA) = _configuracao;
        }

        /// <summary>The repository, faked through its interface: ListarEnderecosOrcamento gives the addresses the quote reloads.</summary>
        private class RepositorioFalso : IInterceptor
        {
            public IList<EnderecoOrcamento> Enderecos { get; } = new List<EnderecoOrcamento>();
            /// <summary>
            /// Returns the same Enderecos list on every call to ListarEnderecosOrcamento, so a test
            /// can check that the quote holds that very instance.
            /// </summary>
            public void Intercept(IInvocation invocation) =>
                invocation.ReturnValue = invocation.Method.Name == nameof(IOrcamentoRepository.ListarEnderecosOrcamento) ? Enderecos : null;
        }

        /// <summary>A repository faked through its interface: each call answers what resposta gives, or the type's default.</summary>
        private class RespostaFalsa : IInterceptor
        {
            private readonly Func<IInvocation, object> _resposta;
            public RespostaFalsa(Func<IInvocation, object> resposta) => _resposta = resposta;
            /// <summary>
            /// When resposta gives null, a value-type return falls back to its default, e.g. 0 for
            /// int or false for bool; void and reference-type returns get null.
            /// </summary>
            public void Intercept(IInvocation invocation) => invocation.ReturnValue = _resposta(invocation) ??
                (invocation.Method.ReturnType.IsValueType && invocation.Method.ReturnType != typeof(void) ? Activator.CreateInstance(invocation.Method.ReturnType) : null);
        }

        /// <summary>
        /// Without resposta, every call answers null, and so each value type's default.
        /// </summary>
        private static T Falso<T>(Func<IInvocation, object> resposta = null) where T : class =>
            new ProxyGenerator().CreateInterfaceProxyWithoutTarget<T>(new RespostaFalsa(resposta ?? (i => null)));

        [Fact]
        public void SalvarOrcamento_GravaALiberacaoComASenhaDaDataEncaixadaDoItem()
        {
            // Item 7's forecast date equals the Data of the second DataEncaixeCapacidadeCarga
            // entry, the one whose password is S15.
            var item = new ItemOrcamento(_orcamento) { Identificador = 7, DataPrevisaoEntrega = new DateTime(2026, 12, 15) };
            var gravados = new List<ControleLiberacao>();
            // ListarItensAlteradosDll is the only method that answers with data: a list holding
            // the single changed item.
            DomainBase<Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository = Falso<IOrcamentoRepository>(i =>
                i.Method.Name == nameof(IOrcamentoRepository.ListarItensAlteradosDll) ? new List<ItemOrcamento> { item } : null);
            DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository = Falso<IParametroRepository>();
            DomainBaseRepository<VendaPrazoMedio, IVendaPrazoMedioRepository>.Repository = Falso<IVendaPrazoMedioRepository>();
            DomainBaseRepository<Pedido, IPedidoRepository>.Repository = Falso<IPedidoRepository>();
            // Each SaveOrUpdate argument is captured in gravados, in call order; every other call
            // answers null.
            DomainBaseRepository<ControleLiberacao, IControleLiberacaoRepository>.Repository = Falso<IControleLiberacaoRepository>(i =>
            {
                if (i.Method.Name == nameof(IControleLiberacaoRepository.SaveOrUpdate)) gravados.Add((ControleLiberacao)i.Arguments[0]);
                return null;
            });
            // Two released entries, with Data text from ToShortDateString; only one of them falls
            // on the item's forecast day.
            _orcamento.DataEncaixeCapacidadeCarga = new List<DataEncaixeCapacidadeCarga>
            {
                new DataEncaixeCapacidadeCarga { Data = new DateTime(2026, 12, 14).ToShortDateString(), CodSen = "S14", Liberado = true },
                new DataEncaixeCapacidadeCarga { Data = new DateTime(2026, 12, 15).ToShortDateString(), CodSen = "S15", Liberado = true }
            };

            _rules.SalvarOrcamento(_orcamento);

            // Exactly one record: order 4711 from ObterNumeroPedido with password S15; no item
            // falls on S14's day, so it is not saved.
            Assert.Equal("4711 S15", string.Join(";", gravados.Select(c => c.rNumPed + " " + c.codsen)));
        }

        [Fact]
        public void AtualizarEnderecos_DefineCadaPapelPeloPrimeiroEnderecoMarcadoEZeroSemEndereco()
        {
            var repositorio = new RepositorioFalso();
            DomainBase<Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IOrcamentoRepository>(repositorio);

            // An empty list makes no Fenix call at all, not even ones with a zero code.
            _rules.AtualizarEnderecos(_orcamento, new List<EnderecoContract>());
            Assert.Empty(_fenix.Chamadas);

            // Billing comes from 11 and delivery from the first delivery entry, 22, with 33
            // ignored; invoicing is marked on none, so it is sent as 0.
            _rules.AtualizarEnderecos(_orcamento, new List<EnderecoContract>
            {
                new EnderecoContract { Codigo = 11, Cobranca = true },
                new EnderecoContract { Codigo = 22, Entrega = true },
                new EnderecoContract { Codigo = 33, Entrega = true }
            });

            // Calls go in the order delivery, billing, invoicing, whatever the order of the
            // contracts.
            Assert.Equal(new[] { "Entrega 22", "Cobranca 11", "Faturamento 0" }, _fenix.Chamadas);
            // After the calls, the quote's Enderecos is the very list the repository returned.
            Assert.Same(repositorio.Enderecos, _orcamento.Enderecos);
        }

        [Fact]
        public void AtualizarTotais_CopiaOsTotaisDoMotorECapturaOFreteLiberadoUmaVez()
        {
            // The engine's JSON; each total is expected on the quote exactly as given here.
            _fenix.Totais = JsonConvert.SerializeObject(new TotaisOrcamentoContract { ValorTotalMercadorias = 100, ValorFrete = 12.5, ValorDesconto = 10, ValorTotal = 102.5 });
            _orcamento.Numero = 4711;
            // A numbered quote awaiting invoicing, so the current freight is captured as released.
            _orcamento.SituacaoLiberado = SituacaoVenda.AguardandoFaturamento;

            _rules.AtualizarTotaisOrcamento(_orcamento);

            Assert.Equal(100, _orcamento.ValorTotalMercadorias);
            Assert.Equal(10, _orcamento.ValorDesconto);
            Assert.Equal(102.5, _orcamento.ValorTotal);
            Assert.True(_orcamento.PreencheuFreteLiberado);
            Assert.Equal(12.5, _orcamento.FreteLiberado);

            // Released freight stays as first captured when the freight changes later.
            _fenix.Totais = JsonConvert.SerializeObject(new TotaisOrcamentoContract { ValorFrete = 30 });
            _rules.AtualizarTotaisOrcamento(_orcamento);
            // ValorFrete follows the new 30, while FreteLiberado keeps 12.5 because
            // PreencheuFreteLiberado is already set.
            Assert.Equal(30, _orcamento.ValorFrete);
            Assert.Equal(12.5, _orcamento.FreteLiberado);
        }

        [Fact]
        public void AtualizarTotais_NaoCapturaFreteDeOrcamentoCanceladoOuSemNumero()
        {
            _fenix.Totais = JsonConvert.SerializeObject(new TotaisOrcamentoContract { ValorFrete = 12.5 });
            _orcamento.Numero = 4711;
            // Cancelled but numbered: no capture.
            _orcamento.SituacaoLiberado = SituacaoVenda.Cancelado;
            _rules.AtualizarTotaisOrcamento(_orcamento);
            Assert.False(_orcamento.PreencheuFreteLiberado);

            // Number 0 in a state that is not cancelled: no capture either.
            _orcamento.Numero = 0;
            _orcamento.SituacaoLiberado = SituacaoVenda.AguardandoFaturamento;
            _rules.AtualizarTotaisOrcamento(_orcamento);
            Assert.False(_orcamento.PreencheuFreteLiberado);
        }

        /// <summary>
        /// Manha is written as "M", Tarde as "T", and no shift as an empty code; each reads back as
        /// the same enum value.
        /// </summary>
        [Theory]
        [InlineData(TurnosEntrega.Manha, "M")]
        [InlineData(TurnosEntrega.Tarde, "T")]
        [InlineData(null, "")]
        public void DefinirTurnoEntrega_GravaOTurnoNoItemELeDeVolta(TurnosEntrega? turno, string gravado)
        {
            var item = new ItemOrcamento(_orcamento) { Identificador = 7 };
            // Set on the item object before the call, so the rules must read this date back into
            // DataMarcadaEntrega.
            _fenix.oItens.Item.dEntregaMarcada = new DateTime(2026, 12, 20);

            _rules.DefinirTurnoEntregaItemOrcamento(_orcamento, item, turno);

            Assert.Equal(gravado, _fenix.oItens.Item.cTurnoEntrega);
            Assert.Equal(turno, item.TurnoEntrega);
            Assert.Equal(new DateTime(2026, 12, 20), item.DataMarcadaEntrega);
        }

        [Fact]
        public void ResponderPerguntas_EnviaSoAsRespostasDoGrupoDePerguntas()
        {
            // Only the PERGUNTA group's answers are sent; E1 in the ERRO group is skipped even
            // though its answer is true.
            var inconsistencias = new List<TipoInconsistenciaContract>
            {
                new TipoInconsistenciaContract { Tipo = "ERRO", Inconsistencias = new List<InconsistenciaContract> { new InconsistenciaContract { Codigo = "E1", Resposta = true } } },
                new TipoInconsistenciaContract { Tipo = "PERGUNTA", Inconsistencias = new List<InconsistenciaContract>
                {
                    new InconsistenciaContract { Codigo = "P1", Resposta = true },
                    new InconsistenciaContract { Codigo = "P2", Resposta = false }
                } }
            };

            _rules.ResponderPerguntas(_orcamento, inconsistencias);

            // The inner list's order is kept: P1, then P2.
            Assert.Equal(new[] { "P1=True", "P2=False" }, _fenix.Chamadas);
        }
    }
}
