/*
 * Extends IRepositoryBase for Pedido with order-level queries and updates. These include getting a
 * new order number, reading and writing SitManut, switching branch, checking open orders per
 * client and seller, fetching e-commerce and integration cargo data, and discount and reservation
 * calculations. Paged members return PageMessage and take either a filter contract or explicit
 * numeroPagina and tamanhoPagina arguments.
 */
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Entidades.Financeiro;
using GalraRo.Fiscal.Contratos;
using GalraRo.Integracao.Contratos;
using GalraRo.Venda.Contratos.Orcamento;
using System.Collections.Generic;
using Pedido = GalraRo.Entidades.Venda.Pedido;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("PedidoRepository")]
    [FenixWrapperDependent]
    public interface IPedidoRepository : IRepositoryBase<Pedido>
    {
        int ObterNovoNumeroPedido();

        int ObterOidFilialPedido(int numeroPedido);

        /// <summary>
        /// Requires a senhaAutorizacao along with the branch code, and returns a bool.
        /// </summary>
        bool TrocarFilial(int numeroPedido, string codigoFilial, string senhaAutorizacao);

        bool ExistemPedidosEmAbertoParaVendedorDiferente(int codigoCliente, string codigoVendedor);

        PageMessage<PedidoEmAbertoContract> ListarPedidosEmAberto(ListarPedidosEmAbertoContract filtros);

        bool PossuiPedidosEmAbertoParaMultiplosVendedores(int codigoCliente);

        IList<int> ListarOrcamentosUnificadosPorNumeroPedido(int numeroPedido);

        bool VerificarImportacaoECommerce(int oidReferencia);

        Pedido Obter(int numeroPedido, bool somenteLeitura = true);

        /// <summary>
        /// ObterSitManut and DefinirSitManut read and write the same string value keyed by order
        /// number.
        /// </summary>
        string ObterSitManut(int numeroPedido);

        string ObterCodigoVendedor(int numeroPedido);

        void DefinirSitManut(int numeroPedido, string sitManut);

        PageMessage<ControleIntegracao> ObterMontagemDeCargaExcluidas(FiltrosDocumentoSaidaContract filtros);

        bool VerificarOrcamentoJaImporta(int oidReferencia, string referencia);

        /// <summary>
        /// Every argument except the page number and size is nullable. Two date ranges are
        /// accepted, and the second pair is named for MontagemCarga.
        /// </summary>
        PageMessage<CargaIntegracaoContract> ObterCargasAguardandoConferencia(int numeroPagina, int tamanhoPagina, int? oidIntegracao, System.DateTime? dataInicial, System.DateTime? dataFinal, System.DateTime? dataInicialMontagemCarga, System.DateTime? dataFinalMontagemCarga);

        /// <summary>
        /// The returned branch codes have the same type as the filiaisExibirEstoqueGridOrcamento
        /// parameter of IOrcamentoRepository.ListarItensOrcamento.
        /// </summary>
        IList<string> ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento();

        /// <summary>
        /// numeroPedido is a nullable int that defaults to 0, not to null, and the situation flag
        /// defaults to false.
        /// </summary>
        IList<Pedido> BuscarPedidosAptosParaCheckout(string codigoVendedo,
                                                     int? numeroPedido = 0, bool considerarSituacaoManutencaoBuscaPorNumeroPedido = false);

        decimal CalcularPercentualDescontoMaximo(int numeroPedido);

        Pedido BuscarImpressao(int numeroOrcamento);

        Pedido ObterPorReferencia(string referencia);

        bool ValidarPlataformaECommerceIntegraProduto(int oidPlataformaECommerce);

        IList<PedidoECommerceFaturadoNaoEntregueContract> ObterPedidosECommerceFaturadoNaoEntregue(int oidPlataforma);

        PageMessage<CargasAguardandoRoteirizacaoContract> ObterCargasAguardandoRoteirizacao(int numeroPagina, int tamanhoPagina, int? oidIntegracao, System.DateTime? dataInicial, System.DateTime? dataFinal);

        IList<CargaIntegracaoContract> ObterPedidosAguardandoFaturamentoConferencia(int? oidIntegracao, System.DateTime? dataInicial, int numeroPagina, int tamanhoPagina);

        bool PedidoTeveRateioOutrasDespesas(int numeroOrcamento);

        double ObterQuantidadeReservadaPedidoTransferenciaWms(int numeroOrdemNota, string codigoProduto,
                                                              string codigoFilial);

        /// <summary>
        /// idItem is an array, so several items of one order can be requested in one call.
        /// </summary>
        GalraRo.Venda.Contratos.Orcamento.PedidoParaConferenciaContract ObterDadosPedidoParaConferencia(
            int numeroPedido, int[] idItem);

        /// <summary>
        /// veioDaControleIntegracao is typed int rather than bool, and oidIntegracao defaults to
        /// null.
        /// </summary>
        IList<ItemCargaIntegracaoContract> ObterItensCarga(int numeroCarga, int veioDaControleIntegracao, int? oidIntegracao = null);
    }
}
