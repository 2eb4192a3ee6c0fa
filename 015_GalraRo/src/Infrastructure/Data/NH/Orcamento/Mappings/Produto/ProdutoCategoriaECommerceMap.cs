/*
 * Maps ProdutoCategoriaECommerce onto table PRODUTO_CATEGORIA_ECOMMERCE, with a database-generated
 * ID.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Produto;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Produto
{
    public class ProdutoCategoriaECommerceMap : ClassMap<ProdutoCategoriaECommerce>
    {
        public ProdutoCategoriaECommerceMap()
        {
            base.Table("PRODUTO_CATEGORIA_ECOMMERCE");
            base.DynamicUpdate();

            base.Id(m => m.Id, "ID").GeneratedBy.Identity();
            base.Map(m => m.IdProdutoECommerce, "RPRODUTOECOMMERCE");
            base.Map(m => m.CodigoMarcaECommerce, "RCATEGORIAECOMMERCE");
            base.Map(m => m.Principal, "PRINCIPAL");

            // RCATEGORIAECOMMERCE is written through CodigoMarcaECommerce, so this reference is
            // read-only to keep the column from being written twice. It loads by a separate select
            // on first access.
            base.References(m => m.CategoriaECommerce, "RCATEGORIAECOMMERCE")
                .ReadOnly()
                .LazyLoad()
                .Fetch.Select();
        }
    }
}
