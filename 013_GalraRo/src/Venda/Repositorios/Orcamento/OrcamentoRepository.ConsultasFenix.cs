/*
 * Reads and lists a sales quote's data through its Fenix component instance, and opens stored
 * quotes into the session. Obter by number builds an instance of the component class for the
 * quote's type, sets the seller's password if one is given, then opens and loads the quote. It
 * stores the quote in the session under its identifier, where Obter by identifier finds it again.
 * Most other methods take such an opened Orcamento and go through Listar, Executar or Ler. Each
 * opens a short-lived context on the quote's own instance and disposes it after a single call; the
 * rest use a fresh instance of a fixed class.
 */
#region Namespaces

using GalraRo.Domain.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Venda.Orcamento;

#endregion

namespace GalraRo.Venda.Repositorios.Orcamento
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalraRo.Cliente.Contratos;
    using GalraRo.Data.Pagging;
    using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.Produto;
    using GalraRo.Entidades.Venda.Orcamento;
    using GalraRo.Produto.Contratos;
    using GalraRo.Venda.Contratos.Orcamento;
    using GalraRo.Venda.Contratos.Orcamento.ItemOrcamento;
    using McParc = GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
    using TipoDocumento = GalraRo.Entidades.Financeiro.TipoDocumento;
    using TipoParcela = GalraRo.Financeiro.TipoParcela;
    using SituacaoVenda = GalraRo.Entidades.Venda.Orcamento.SituacaoVenda;

    /// <summary>
    /// Classe...: OrcamentoRepository.cs
    /// Objetivo.: Classe de Controle para as operaÁıes relacionadas ‡ implementaÁ„o de IOrcamentoRepository.
    /// </summary>
    public partial class OrcamentoRepository : RepositoryBase, IOrcamentoRepository
    {
        // Reads and lists that run on the quote's own component instance, like the members in the other parts of this class.
        private static InvokeContext Contexto(Orcamento orcamento) => new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance, true);

        /// <summary>
        /// Runs one action on the quote's instance, and Execute turns the action's string result
        /// into a List&lt;T&gt;. The context is disposed right after, so every list call opens and
        /// closes its own.
        /// </summary>
        private static IList<T> Listar<T>(Orcamento orcamento, Func<dynamic, FenixContext, string> acao)
        {
            using (var contexto = Contexto(orcamento))
                return contexto.Execute<List<T>>(acao, false, false);
        }

        /// <summary>
        /// Same as Listar for a single T. Callers that receive a list from the component take its
        /// first element themselves.
        /// </summary>
        private static T Executar<T>(Orcamento orcamento, Func<dynamic, FenixContext, string> acao)
        {
            using (var contexto = Contexto(orcamento))
                return contexto.Execute<T>(acao, false, false);
        }

        /// <summary>
        /// Read returns object, and the cast unboxes it, so T must match the boxed type exactly;
        /// for example, a boxed int read with T = double throws InvalidCastException.
        /// </summary>
        private static T Ler<T>(Orcamento orcamento, Func<dynamic, object> leitura)
        {
            using (var contexto = Contexto(orcamento))
                return (T)contexto.Read(leitura);
        }

        /// <summary>
        /// The quote opened earlier in this session under the identifier (Rules keep each opened quote there); null when unknown.
        /// </summary>
        public Orcamento Obter(string identificadorOrcamento) =>
            FenixSession.GetCurrent(true).ObterInstanciaSessao<Orcamento>(identificadorOrcamento);

        /// <summary>
        /// Opens a stored quote in a new instance of the component class of its type, loads it and keeps it in the session.
        /// </summary>
        public Orcamento Obter(int numeroOrcamento, bool somenteLeitura = true, string senhaVendedor = null, bool userMessages = true)
        {
            // The component class comes from the stored quote's type, which costs one extra
            // context first. This context is not disposed here: its DynamicInstance becomes the
            // quote's instance, which stays in the session and serves all later calls.
            InvokeContext contexto = new InvokeContext(FenixSession.GetCurrent(true), ObterTipoOrcamento(numeroOrcamento).ObterNomeClasseNaDLLFenix());
            // The seller's password is set before Abrir, so the quote is opened under it. Without
            // a password the opening runs with none set.
            if (!string.IsNullOrEmpty(senhaVendedor))
                contexto.Call(i => i.DefinirSenhaVendedor(senhaVendedor), userMessages: userMessages);
            contexto.Call(i => i.Abrir(numeroOrcamento, somenteLeitura), userMessages: userMessages);
            // Errors gathered by the calls above are raised here, so a quote that failed to open
            // is never wrapped, loaded or stored.
            contexto.ThrowErrorsIfExists();

            var orcamento = new Orcamento(contexto.DynamicInstance);
            CarregarOrcamento(orcamento);
            // The quote is loaded first and then stored under IdentificadorOrcamento, the key
            // Obter(string) looks up; opening the same quote again stores it again under that key.
            contexto.Context.AdicionarInstanciaSessao(orcamento.IdentificadorOrcamento, orcamento);
            return orcamento;
        }

        public Orcamento ObterComInconsistencias(int numeroOrcamento, bool somenteLeitura, string senhaVendedor = null, bool userMessages = true, string filtroIconsistencias = "")
        {
            var orcamento = Obter(numeroOrcamento, somenteLeitura, senhaVendedor, userMessages);
            // Inconsistencies are grouped by Tipo, each group taking the Cor of its first member.
            // For example, types A, A, B give two groups: A with two items and the first A's
            // colour, and B with one. A null list leaves Inconsistencias null through ?.
            orcamento.Inconsistencias = ListarInconsistencias(orcamento, filtroIconsistencias)?
                .GroupBy(i => i.Tipo).Select(g => new TipoInconsistencia { Tipo = g.Key, Cor = g.First().Cor, Inconsistencias = g.ToList() }).ToList();
            return orcamento;
        }

        /// <summary>
        /// Printing opens the quote exactly as Obter does.
        /// </summary>
        public Orcamento ObterImpressao(int numeroOrcamento, bool somenteLeitura, string senhaVendedor = null, bool userMessages = true) =>
            Obter(numeroOrcamento, somenteLeitura, senhaVendedor, userMessages);

        /// <summary>
        /// Opens the quote read-only with the seller's password and lists its inconsistencies (pendencias narrows them further).
        /// </summary>
        public Orcamento ListarInconsistencias(int numeroOrcamento, string senhaVendedor, string filtroIconsistencias = "", string pendencias = "") =>
            ObterComInconsistencias(numeroOrcamento, true, senhaVendedor, true, filtroIconsistencias + pendencias);

        public TiposOrcamento ObterTipoOrcamento(int numeroOrcamento)
        {
            // Runs on a fresh OrcamentoVenda instance, since no quote is open yet. The result is
            // unboxed as int and then converted, so any number the component returns becomes a
            // TiposOrcamento, including one the enum doesn't name.
            using (var contexto = new InvokeContext(FenixSession.GetCurrent(true), OrcamentoVenda))
                return (TiposOrcamento)(int)contexto.Read(i => i.ObterTipoOrcamento(numeroOrcamento));
        }

        public PageMessage<OrcamentoLista> ListarOrcamentos(FiltrosPesquisarOrcamentoContract filtros)
        {
            // The search runs on its own ConsultarOrcamentoListaClasse instance and comes back
            // paged by TamanhoPagina and NumeroPagina.
            using (var contexto = new InvokeContext(FenixSession.GetCurrent(true), ConsultarOrcamentoListaClasse))
                return contexto.List<OrcamentoLista>((o, c) =>
                {
                    // The filter values are copied onto the component's fields one by one. A null
                    // client code or order number is sent as 0; the other values go as they are.
                    o.nFiltroCliente = filtros.CodigoCliente ?? 0;
                    o.cFiltroFilialPedido = filtros.CodigoFilial;
                    o.cFiltroVendedor = filtros.CodigoVendedor;
                    o.cVendedorLogado = filtros.CodigoVendedorLogado;
                    o.cSenhaVendedor = filtros.Senha;
                    o.dFiltroDataInicial = filtros.DataInicial;
                    o.dFiltroDataFinal = filtros.DataFinal;
                    o.nNumeroPedido = filtros.NumeroPedido ?? 0;
                    o.cPedidoCompra = filtros.NumeroPedidoCompra;
                    o.cSituacao = filtros.Situacao;
                    o.cTipoOrcamento = filtros.TipoOrcamento;
                    return o.Consultar();
                }, filtros.TamanhoPagina, filtros.NumeroPagina, true);
        }

        public IList<ItemOrcamentoModalContract> ListarItensOrcamento(Orcamento orcamento, IList<string> filiaisExibirEstoqueGridOrcamento) =>
            Listar<ItemOrcamentoModalContract>(orcamento, (o, c) => o.oItens.ObterListaItensModal(string.Join(",", filiaisExibirEstoqueGridOrcamento ?? new string[0])));

        public IList<McParc.ParcelaPlanoPagamento> ListarParcelasPlanoPagamento(Orcamento orcamento, int codigoPlanoPagamento) =>
            Listar<McParc.ParcelaPlanoPagamento>(orcamento, (o, c) =>
            {
                // The filter lives on the quote's component, which outlives this call, so it is
                // cleared first and only this plan's code is applied.
                o.oParcelamento.oControlePlanodePagamento.oParcelaPlano.LimparFiltro();
                o.oParcelamento.oControlePlanodePagamento.oParcelaPlano.AdicionarFiltro(o.oEnum.ENum_PlanoDePagamento(), codigoPlanoPagamento);
                return o.oParcelamento.oControlePlanodePagamento.oParcelaPlano.BuscarLista();
            });

        public IList<McParc.PlanoPagamento> ListarPlanosPagamento(Orcamento orcamento) =>
            Listar<McParc.PlanoPagamento>(orcamento, (o, c) => o.oParcelamento.oControlePlanodePagamento.oPlanoDePagamento.BuscarLista());

        public IList<Profissional> ListarProfissionais(Orcamento orcamento) =>
            Listar<Profissional>(orcamento, (o, c) => o.oProfissional.BuscarLista());

        public IList<SituacaoOrcamento> ListarSituacoesOrcamento(Orcamento orcamento) =>
            Listar<SituacaoOrcamento>(orcamento, (o, c) => o.ObterListaSituacoes());

        public IList<SituacaoVenda> ListarSituacoesVenda()
        {
            // Needs no quote: the sale situations are read from a fresh OrcamentoVenda instance.
            using (var contexto = new InvokeContext(FenixSession.GetCurrent(true), OrcamentoVenda))
                return contexto.Execute<List<SituacaoVenda>>((o, c) => o.ObterListaSituacoesVenda(), false, false);
        }

        public IList<TipoDocumento> ListarTiposDocumento(Orcamento orcamento, int codigoFormaPagamento) =>
            Listar<TipoDocumento>(orcamento, (o, c) => o.oParcelamento.oTipoDeDocumento.BuscarListaPorFormaPagamento(codigoFormaPagamento, false));

        public IList<TipoDocumento> ListarTiposDocumentoEntrada(Orcamento orcamento, int oidPlanoPagamento = 0) =>
            Listar<TipoDocumento>(orcamento, (o, c) => o.oParcelamento.oControlePlanodePagamento.oTipoDeDocumentoEntrada.BuscarLista(oidPlanoPagamento));

        /// <summary>
        /// Document types of the quote's payment form; a given instalment type keeps those of cash ("VISTA") or term ("PRAZO") only.
        /// </summary>
        public IList<TipoDocumento> ListarTiposDocumentoParaEdicao(Orcamento orcamento, TipoParcela? tipoParcela) =>
            Listar<TipoDocumento>(orcamento, (o, c) =>
            {
                // The filter is cleared on every call. With a null tipoParcela, or any value other
                // than Vista or Prazo, no filter is added and all document types of the payment
                // form are listed.
                o.oParcelamento.oTipoDeDocumento.LimparFiltro();
                if (tipoParcela == TipoParcela.Vista || tipoParcela == TipoParcela.Prazo)
                    o.oParcelamento.oTipoDeDocumento.AdicionarFiltro(o.oParcelamento.oTipoDeDocumento.oENum.Enum_VistaPrazo(), tipoParcela == TipoParcela.Vista ? "VISTA" : "PRAZO");
                return o.oParcelamento.oTipoDeDocumento.BuscarLista(true);
            });

        public IList<TipoParcela> ListarTiposParcelas(Orcamento orcamento) =>
            Listar<TipoParcela>(orcamento, (o, c) => o.oParcelamento.ObterListaTiposParcela());

        public IList<Entidades.Vendedor.Vendedor> ListarVendedores(Orcamento orcamento) =>
            Listar<Entidades.Vendedor.Vendedor>(orcamento, (o, c) => o.oVendedor.BuscarLista());

        public IList<ItemOrcamento> ListarItensAlteradosDll(Orcamento orcamento) =>
            Listar<ItemOrcamento>(orcamento, (o, c) => o.oItens.ObterListaItensAlterados());

        public ItemOrcamento ObterItemOrcamentoPorIdItemObjeto(Orcamento orcamento, int idItemObjeto)
        {
            // The component reads the one item with that id into a list, and the first entry is
            // kept. An unknown id, or a null list, gives null.
            var item = Listar<ItemOrcamento>(orcamento, (o, c) => o.oItens.ObterPorId(idItemObjeto).Ler())?.FirstOrDefault();
            // The read item carries no quote of its own, so it is linked here to the quote it was
            // read from.
            if (item != null) item.Orcamento = orcamento;
            return item;
        }

        public bool DefinirPreVendas(Orcamento orcamento, int[] ids) =>
            Ler<bool>(orcamento, i => i.DefinirPreVendas(string.Join(",", ids ?? new int[0])));

        /// <summary>
        /// Both area reads go through Ler, so the component must return exactly an int here and a
        /// string below.
        /// </summary>
        public int ObterAreaVenda(Orcamento orcamento) => Ler<int>(orcamento, i => i.oAreaVenda.ObterOID());

        public string ObterNomeAreaVenda(Orcamento orcamento) => Ler<string>(orcamento, i => i.oAreaVenda.ObterNome());

        public bool ObterRecalcularVencimentoNoFaturamento(Orcamento orcamento) =>
            Ler<bool>(orcamento, i => i.oParcelamento.ObterRecalcularVencimentoNoFaturamento());

        public McParc.FormaPagamento ObterFormaPagamento(Orcamento orcamento) =>
            Executar<List<McParc.FormaPagamento>>(orcamento, (o, c) => o.oParcelamento.oFormaDePagamento.Ler())?.FirstOrDefault();

        public Entidades.Financeiro.TipoDocumento ObterTipoDocumento(Orcamento orcamento) =>
            Executar<List<TipoDocumento>>(orcamento, (o, c) => o.oParcelamento.oTipoDeDocumento.Ler())?.FirstOrDefault();

        public McParc.Parcelamento ObterParcelamento(Orcamento orcamento) =>
            Executar<McParc.Parcelamento>(orcamento, (o, c) => o.oParcelamento.Ler());

        public IList<McParc.Parcela> ObterParcelas(Orcamento orcamento) =>
            Listar<McParc.Parcela>(orcamento, (o, c) => o.oParcelamento.oParcelas.BuscarLista());

        public IndicadorOrcamento ObterIndicador(Orcamento orcamento) =>
            Executar<IndicadorOrcamento>(orcamento, (o, c) => o.oIndicador.Ler());

        /// <summary>
        /// Unlike the overload above, this one first sets the referrer on the quote with
        /// DefinirValor and then reads it, so it changes the quote's state.
        /// </summary>
        public IndicadorOrcamento ObterIndicador(Orcamento orcamento, int codigoIndicador) =>
            Executar<IndicadorOrcamento>(orcamento, (o, c) => { o.oIndicador.DefinirValor(codigoIndicador); return o.oIndicador.Ler(); });

        /// <summary>
        /// Values of a referrer read without setting it on the quote.
        /// </summary>
        public IndicadorOrcamento ObterValoresIndicador(Orcamento orcamento, int codigoIndicador) =>
            Executar<IndicadorOrcamento>(orcamento, (o, c) => o.oIndicador.ObterValores(codigoIndicador));

        /// <summary>
        /// The password is passed to the component together with the request for the markup.
        /// </summary>
        public Markup ObterMarkup(Orcamento orcamento, string senha) =>
            Executar<Markup>(orcamento, (o, c) => o.ObterMarkup(senha));

        /// <summary>
        /// Read through Ler, so the component must return a boxed double. semCustoFrete is passed
        /// through unchanged.
        /// </summary>
        public double ObterTotalMarkupRealPorUltimaPesquisaPreco(Orcamento orcamento, bool semCustoFrete = false) =>
            Ler<double>(orcamento, i => i.ObterTotalMarkupRealPorUltimaPesquisaPreco(semCustoFrete));

        public ClienteContract ValidarObterClienteNaoCadastrado(Orcamento orcamento, string cpfCnpj) =>
            Executar<ClienteContract>(orcamento, (o, c) => o.oClienteNaoCadastrado.ValidarObter(cpfCnpj));

        public IList<ProdutoContract> CalcularMarkupPesquisaProduto(string listaProdutos, Orcamento orcamento) =>
            Listar<ProdutoContract>(orcamento, (o, c) => o.CalcularMarkupPesquisaProduto(listaProdutos));

        public IList<ResultadoCalculoDescontoMaximoBonificacaoAvancadosProdutoOrcamento> CalcularDescontosBonificacoesListaProdutosOrcamento(IEnumerable<string> listaProdutos, Orcamento orcamento) =>
            Listar<ResultadoCalculoDescontoMaximoBonificacaoAvancadosProdutoOrcamento>(orcamento, (o, c) => o.CalcularDescontosBonificacoesListaProdutos(string.Join(",", listaProdutos)));
    }
}
