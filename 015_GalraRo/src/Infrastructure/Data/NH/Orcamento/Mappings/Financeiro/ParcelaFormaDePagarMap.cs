/*
 * Maps parcel entries onto the PARCELA table, with ids set by the application and rows filtered by
 * a fixed OID threshold.
 */
using FluentNHibernate.Mapping;
using GalraRo.Comum;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Financeiro
{
    public class ParcelaFormaDePagarMap : ClassMap<ParcelaFormaDePagar>
    {
        public ParcelaFormaDePagarMap()
        {
            Table("PARCELA");

            // Updates write only the columns whose values changed.
            DynamicUpdate();
            LazyLoad();

            // This SQL condition is added to every load and query of the entity, so rows with OID
            // up to 100000 are never returned.
            Where("Oid > 100000");

            // Assigned ids mean Oid must be set before saving, because NHibernate generates none.
            Id(x => x.Oid).Column("OID").GeneratedBy.Assigned();
            Map(x => x.Tipo).Column("RTIPO").Not.Nullable().CustomType<TipoDeParcela>();
            Map(x => x.OidDataBase).Column("RDATABASE").Not.Nullable();
            Map(x => x.OidDeslocamento).Column("RDESLOCAMENTO").Not.Nullable();
            Map(x => x.OidTipoDeDias).Column("RTIPODEDIAS").Not.Nullable();
            Map(x => x.OidFormaDePagar).Column("RFORMADEPAGAR").Not.Nullable();
            Map(x => x.Dias).Column("DIAS");
            Map(x => x.Percentual).Column("PERCENTUAL");
            Map(x => x.Ordem).Column("ORDEM");
        }
    }
}
