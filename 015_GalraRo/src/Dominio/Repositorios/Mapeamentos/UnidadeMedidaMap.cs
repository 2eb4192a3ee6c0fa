/*
 * Maps UnidadeMedida onto UNIDADE, storing its symbol, with a lazy one-to-one Item that shares its
 * OID.
 */
using GalraRo.Entidades.Comum;
using FluentNHibernate.Mapping;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class UnidadeMedidaMap : ClassMap<UnidadeMedida> 
    {
        public UnidadeMedidaMap()
        {
            this.Table("UNIDADE");

            this.DynamicUpdate();

            this.Id(m => m.Codigo).Column("OID").GeneratedBy.Assigned();

            this.Map(m => m.Sigla).Column("SIMBOLO");

            // Only units with OID above 100000 load, so OID 100000 itself is filtered out.
            this.Where("OID > 100000");

            this.HasOne(m => m.Item).LazyLoad().Fetch.Select();
        }
    }
}
