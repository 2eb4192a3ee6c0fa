/*
 * Maps Utilizacao to UTILIZACAO with lazy proxies, read-write caching and updates limited to
 * changed columns. Unit, used item and item are plain id columns, so this mapping loads no related
 * entity.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class UtilizacaoMap : ClassMap<Utilizacao>
    {
        public UtilizacaoMap()
        {
            Table("UTILIZACAO");
            LazyLoad();
            Cache.ReadWrite();
            DynamicUpdate();

            // Assigned means Oid must be set before the entity is saved.
            Id(m => m.Oid, "OID").GeneratedBy.Assigned();

            Map(m => m.OidUnidade, "RUNIDADE");
            Map(m => m.OidUtilizado, "RUTILIZADO");
            Map(m => m.OidItem, "RITEM");
            Map(m => m.Quantidade, "QUANTIDADE");
        }
    }
}
