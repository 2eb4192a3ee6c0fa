namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    /// <summary>
    /// Quantity of one sales-order item linked to an incoming invoice.
    /// </summary>
    public class PedidoVendaItemNotaEntradaIntegracaoContract : GalraRo.Core.ContractBase
    {
        public int CodigoItem { get; set; }
        public decimal Quantidade { get; set; }
        public int NumeroPedido { get; set; }
    }
}
