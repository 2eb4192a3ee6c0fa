/*
 * Maps ESTOQUE_ARMAZEM_ECOMMERCE rows holding a warehouse id, product code, optional quantity and
 * send date, with no cache configured.
 */
using GalraRo.Entidades.Comum;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class EstoqueArmazemECommerceMap : FluentNHibernate.Mapping.ClassMap<EstoqueArmazemECommerce>
    {
        public EstoqueArmazemECommerceMap()
        {
            Table("ESTOQUE_ARMAZEM_ECOMMERCE");
            DynamicUpdate();
           
            // The database fills ID on insert, so a new instance has no id until it is flushed.
            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.OidArmazem, "RARMAZEM");
            Map(m => m.CodigoProduto, "CODPRO");
            Map(m => m.Quantidade, "QUANTIDADE").Nullable();
            Map(m => m.DataEnvio, "DATAENVIO").Nullable();
        }
    }
}
