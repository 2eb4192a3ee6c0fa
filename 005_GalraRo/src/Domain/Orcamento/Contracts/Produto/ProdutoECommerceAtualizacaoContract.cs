/*
 * Update record linking an ERP product to its integrator product. The nullable fields may be left
 * unset.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Produto
{
    public class ProdutoECommerceAtualizacaoContract
    {
        public int? IdProdutoErp { get; set; }

        public string CodigoProdutoIntegrador { get; set; }

        public int IdProdutoIntegrador { get; set; }
    
        public int? IntegradoSite { get; set; }
    }
}
