/*
 * Maps AutonomiaSenhaVenda to SENHVENDESCTOACRESCIMO with lazy proxies and read-write second-level
 * caching. Updates send only the changed columns.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class AutonomiaSenhaVendaMap : ClassMap<AutonomiaSenhaVenda>
    {
        public AutonomiaSenhaVendaMap()
        {
            Table("SENHVENDESCTOACRESCIMO");
            LazyLoad();
            Cache.ReadWrite();
            DynamicUpdate();

            // Assigned means NHibernate never generates CODSEN, so Codigo must be set before the
            // entity is saved.
            Id(m => m.Codigo, "CODSEN").GeneratedBy.Assigned();

            Map(m => m.PercentualAcrescimoLimiteCredito, "PERCACRESCIMOLIMITE");
            Map(m => m.ValorMaximoLimiteCredito, "LIMITELIBERACREDITO");
        }
    }
}
