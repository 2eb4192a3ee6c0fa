/*
 * Routing control data for an order and shipment. The derived type adds item and manifest ids on
 * top of the shared status, note and sent JSON.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class ControleRoteirizadorPedidoBaseContract
    {
        public int NumeroPedido { get; set; }
        public int Remessa { get; set; }
        public int OidStatus { get; set; }
        public string Observacao { get; set; }
        public string JsonEnviadoRoteirizador { get; set; }

    }

    /// <summary>
    /// Narrows the base record to a single order item and router manifest.
    /// </summary>
    public class ControleRoteirizadorPedidoContract : ControleRoteirizadorPedidoBaseContract
    {
        public int IdItemPedido { get; set; }
        public int IdRomaneioRoteirizador { get; set; }

    }
}
