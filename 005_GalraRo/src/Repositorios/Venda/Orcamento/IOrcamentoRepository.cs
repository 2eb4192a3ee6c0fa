/*
 * Declares the central repository contract for an Orcamento. It has void methods that load data
 * for an existing Orcamento, listings of the lookup data used while editing one (plans,
 * installments, document types, addresses, sellers, professionals, situations), single-value
 * getters, and markup and discount calculations for product lists. Most members take an Orcamento
 * entity, usually as the first argument. The Obter overloads, ObterComInconsistencias,
 * ObterImpressao and one ListarInconsistencias overload produce an Orcamento from a number or
 * identifier instead. The interface carries the ObjectMap name OrcamentoRepository and the
 * FenixWrapperDependent attribute.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Entidades.Vendedor;
using GalraRo.Financeiro;
using GalraRo.Produto.Contratos;
using GalraRo.Venda;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using HistoricoOrcamento = GalraRo.Entidades.Venda.Orcamento.HistoricoOrcamento;
using Orcamento = GalraRo.Entidades.Venda.Orcamento.Orcamento;
using TipoDocumento = GalraRo.Entidades.Financeiro.TipoDocumento;
using TipoParcela = GalraRo.Financeiro.TipoParcela;
using SituacaoVenda = GalraRo.Entidades.Venda.Orcamento.SituacaoVenda;
using GalraRo.Venda.Contratos.Orcamento.ItemOrcamento;
using System;
using System.Collections.Generic;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.Produto;
using GalraRo.Cliente.Contratos;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("OrcamentoRepository")]
    [FenixWrapperDependent]
    public interface IOrcamentoRepository
    {
        /// <summary>
        /// Returns void, so whatever it loads can reach the caller only through the Orcamento
        /// passed in or through other side effects.
        /// </summary>
        void CarregarFormaPagamento(Entidades.Venda.Orcamento.Orcamento orcamento);

        /// <summary>
        /// Has the same void shape as CarregarFormaPagamento and takes only the Orcamento.
        /// </summary>
        void CarregarOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento);

        /// <summary>
        /// Lists CarenciaParcelaPlanoPagamento entries for the parcela that codigoParcela
        /// identifies within this Orcamento.
        /// </summary>
        IList<CarenciaParcelaPlanoPagamento> ListarCarenciasParcelaPlanoPagamento(Entidades.Venda.Orcamento.Orcamento orcamento, int codigoParcela);

        IList<ContaPortadora> ListarContasPortadoras(Entidades.Venda.Orcamento.Orcamento orcamento);

        IList<EnderecoOrcamento> ListarEnderecosOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento);

        IList<FormaPagamento> ListarFormasPagamento(Entidades.Venda.Orcamento.Orcamento orcamento);

        PageMessage<HistoricoOrcamento> ListarHistoricoOrcamento(PesquisaHistoricoOrcamentoContract pesquisa);

        /// <summary>
        /// filiaisExibirEstoqueGridOrcamento is a list of strings of the same type that
        /// IPedidoRepository.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento returns.
        /// </summary>
        IList<ItemOrcamentoModalContract> ListarItensOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, IList<string> filiaisExibirEstoqueGridOrcamento);

        /// <summary>
        /// The filter string is optional. The overload below keys on an order number and seller
        /// password instead, and returns a whole Orcamento rather than a list.
        /// </summary>
        IList<Inconsistencia> ListarInconsistencias(Entidades.Venda.Orcamento.Orcamento orcamento, string filtroIconsistencias = "");

        /// <summary>
        /// Despite the Listar name, this overload returns an Orcamento built from numeroOrcamento
        /// and senhaVendedor, with optional filtroIconsistencias and pendencias strings.
        /// </summary>
        Entidades.Venda.Orcamento.Orcamento ListarInconsistencias(Int32 numeroOrcamento, string senhaVendedor, string filtroIconsistencias = "", string pendencias = "");

        /// <summary>
        /// Returns one page of OrcamentoLista summaries chosen by the filter contract, not full
        /// Orcamento entities.
        /// </summary>
        PageMessage<OrcamentoLista> ListarOrcamentos(FiltrosPesquisarOrcamentoContract filtros);

        /// <summary>
        /// codigoPlanoPagamento picks the plan whose ParcelaPlanoPagamento entries are listed.
        /// </summary>
        IList<ParcelaPlanoPagamento> ListarParcelasPlanoPagamento(Entidades.Venda.Orcamento.Orcamento orcamento, int codigoPlanoPagamento);

        IList<PlanoPagamento> ListarPlanosPagamento(Entidades.Venda.Orcamento.Orcamento orcamento);

        IList<Profissional> ListarProfissionais(Entidades.Venda.Orcamento.Orcamento orcamento);

        IList<SituacaoOrcamento> ListarSituacoesOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento);

        /// <summary>
        /// This is the only listing here with no parameters, so its result cannot depend on any
        /// Orcamento.
        /// </summary>
        IList<SituacaoVenda> ListarSituacoesVenda();

        /// <summary>
        /// The three TipoDocumento listings differ by their second key: a forma pagamento code
        /// here, an optional plan oid next, and a nullable TipoParcela after that.
        /// </summary>
        IList<TipoDocumento> ListarTiposDocumento(Entidades.Venda.Orcamento.Orcamento orcamento, int codigoFormaPagamento);

        /// <summary>
        /// oidPlanoPagamento defaults to 0 when omitted.
        /// </summary>
        IList<TipoDocumento> ListarTiposDocumentoEntrada(Entidades.Venda.Orcamento.Orcamento orcamento, int oidPlanoPagamento = 0);

        /// <summary>
        /// tipoParcela is nullable, so null is a valid argument.
        /// </summary>
        IList<TipoDocumento> ListarTiposDocumentoParaEdicao(Entidades.Venda.Orcamento.Orcamento orcamento, TipoParcela? tipoParcela);

        IList<TipoParcela> ListarTiposParcelas(Entidades.Venda.Orcamento.Orcamento orcamento);

        IList<Entidades.Vendedor.Vendedor> ListarVendedores(Entidades.Venda.Orcamento.Orcamento orcamento);

        /// <summary>
        /// Looks up by a string identifier; the int overload below takes the numeric number with
        /// optional flags.
        /// </summary>
        Entidades.Venda.Orcamento.Orcamento Obter(string identificadorOrcamento);

        /// <summary>
        /// The defaults are somenteLeitura true, senhaVendedor null and userMessages true.
        /// ObterComInconsistencias and ObterImpressao share the same trailing defaults but require
        /// somenteLeitura to be passed explicitly.
        /// </summary>
        Entidades.Venda.Orcamento.Orcamento Obter(int numeroOrcamento, bool somenteLeitura = true,
                                                  string senhaVendedor = null, bool userMessages = true);

        /// <summary>
        /// Adds the optional filtroIconsistencias string after the same parameters as
        /// ObterImpressao.
        /// </summary>
        Entidades.Venda.Orcamento.Orcamento ObterComInconsistencias(int numeroOrcamento, bool somenteLeitura,
                                                                    string senhaVendedor = null, bool userMessages = true,
                                                                    string filtroIconsistencias = "");

        Entidades.Venda.Orcamento.Orcamento ObterImpressao(int numeroOrcamento, bool somenteLeitura,
                                                                  string senhaVendedor = null, bool userMessages = true);

        /// <summary>
        /// Returns only the TiposOrcamento for a number, without loading an entity.
        /// </summary>
        TiposOrcamento ObterTipoOrcamento(int numeroOrcamento);

        int ObterAreaVenda(Entidades.Venda.Orcamento.Orcamento orcamento);

        /// <summary>
        /// ids is an int array that is passed along with the Orcamento; the result is a bool.
        /// </summary>
        bool DefinirPreVendas(Entidades.Venda.Orcamento.Orcamento orcamento, int[] ids);

        DocumentoPlanoPagamento ObterDocumentoPlanoPagamento(Entidades.Venda.Orcamento.Orcamento orcamento);

        DadosEncomendaProdutoContract ObterEncomendaItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento);

        FormaPagamento ObterFormaPagamento(Entidades.Venda.Orcamento.Orcamento orcamento);

        /// <summary>
        /// There are two ObterIndicador overloads: this one uses only the Orcamento, and the one
        /// below also takes codigoIndicador. ObterValoresIndicador takes the same parameters as the
        /// second overload.
        /// </summary>
        IndicadorOrcamento ObterIndicador(Entidades.Venda.Orcamento.Orcamento orcamento);

        IndicadorOrcamento ObterValoresIndicador(Entidades.Venda.Orcamento.Orcamento orcamento, int codigoIndicador);

        IndicadorOrcamento ObterIndicador(
          Entidades.Venda.Orcamento.Orcamento orcamento,
          int codigoIndicador);

        /// <summary>
        /// idItemObjeto identifies the item inside the given Orcamento.
        /// </summary>
        ItemOrcamento ObterItemOrcamentoPorIdItemObjeto(Entidades.Venda.Orcamento.Orcamento orcamento, int idItemObjeto);

        IList<ItemOrcamento> ListarItensAlteradosDll(Entidades.Venda.Orcamento.Orcamento orcamento);

        /// <summary>
        /// Requires a senha string in addition to the Orcamento.
        /// </summary>
        Entidades.Venda.Orcamento.Markup ObterMarkup(Entidades.Venda.Orcamento.Orcamento orcamento, string senha);

        string ObterNomeAreaVenda(Entidades.Venda.Orcamento.Orcamento orcamento);

        GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento.Parcelamento ObterParcelamento(Entidades.Venda.Orcamento.Orcamento orcamento);

        IList<Parcela> ObterParcelas(Entidades.Venda.Orcamento.Orcamento orcamento);

        Entidades.Financeiro.TipoDocumento ObterTipoDocumento(Entidades.Venda.Orcamento.Orcamento orcamento);

        TransportadoraOrcamento ObterTransportadora(Entidades.Venda.Orcamento.Orcamento orcamento);

        /// <summary>
        /// Takes a cpfCnpj string alongside the Orcamento and returns a ClienteContract.
        /// </summary>
        ClienteContract ValidarObterClienteNaoCadastrado(Entidades.Venda.Orcamento.Orcamento orcamento, string cpfCnpj);

        /// <summary>
        /// Products arrive as one string here, whereas
        /// CalcularDescontosBonificacoesListaProdutosOrcamento takes an IEnumerable&lt;string&gt;.
        /// Both put the Orcamento second.
        /// </summary>
        IList<ProdutoContract> CalcularMarkupPesquisaProduto(string listaProdutos, Entidades.Venda.Orcamento.Orcamento orcamento);

        IList<ResultadoCalculoDescontoMaximoBonificacaoAvancadosProdutoOrcamento> CalcularDescontosBonificacoesListaProdutosOrcamento(IEnumerable<string> listaProdutos, Entidades.Venda.Orcamento.Orcamento orcamento);

        /// <summary>
        /// semCustoFrete defaults to false, and the total is returned as a double.
        /// </summary>
        double ObterTotalMarkupRealPorUltimaPesquisaPreco(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, bool semCustoFrete = false);

        /// <summary>
        /// Returns a bool for the given Orcamento.
        /// </summary>
        bool ObterRecalcularVencimentoNoFaturamento(Entidades.Venda.Orcamento.Orcamento orcamento);
    }
}
