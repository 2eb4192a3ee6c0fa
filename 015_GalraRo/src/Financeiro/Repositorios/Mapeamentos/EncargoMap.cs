/*
 * Maps Encargo to ENCARGO with assigned OIDs, required type and item keys, and incidence and value
 * columns. Entities load lazily.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Financeiro.Repositorios.Mapeamentos
{
    public class EncargoMap : ClassMap<Encargo>
    {
        public EncargoMap()
        {
            Table("ENCARGO");
            
            DynamicUpdate();
            LazyLoad();
            // Native SQL, such as EncargoRepository's query, does not apply this class-level
            // filter.
            Where("OID > 100000");
            
            Id(m => m.Oid, "OID").GeneratedBy.Assigned();
            Map(x => x.OidTipo).Column("RTIPO").Not.Nullable();
            Map(x => x.OidItem).Column("RITEM").Not.Nullable();
            Map(x => x.Incidencia).Column("INCIDENCIA");
            Map(x => x.Valor).Column("VALOR");
            
        }
    }
}
