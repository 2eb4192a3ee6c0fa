/*
 * Undelivered e-commerce invoice: the order number, CodTran and the NF-e access key.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Fiscal.NotaFiscal
{
    public partial class NotasNaoEntreguesPedidoECommerceContract
    {
        public int NumOrd { get; set; }
        public string CodTran { get; set; }
        public string ChaveDeAcessoNFe { get; set; }
    }
}
