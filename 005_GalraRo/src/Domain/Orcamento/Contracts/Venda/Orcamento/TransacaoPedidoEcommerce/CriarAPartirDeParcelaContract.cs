/*
 * Input for creating an e-commerce transaction from an installment id, with NSU, authorization and
 * an optional document type.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.TransacaoPedidoEcommerce
{
    public class CriarAPartirDeParcelaContract
    {
        public int OidParcela { get; set; }

        public string NSU { get; set; }

        public string Autorizacao { get; set; }

        public int? OidTipoDeDocumento { get; set; }
    }
}
