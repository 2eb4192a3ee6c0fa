/*
 * Maps SessaoDeUso onto table SESSAODEUSO, with an application-assigned OID.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Seguranca
{
    public class SessaoDeUsoMap : ClassMap<SessaoDeUso>
    {
        public SessaoDeUsoMap()
        {
            Table("SESSAODEUSO");
            LazyLoad();
            DynamicUpdate();
            Id(x => x.Oid).Column("OID").GeneratedBy.Assigned();
            Where("OID > 7");

            Map(x => x.Termino).Column("TERMINO");
            Map(x => x.Inicio).Column("INICIO");
            Map(x => x.Situacao).Column("SITUACAO");
            // Child rows keyed by RSESSAODEUSO load by a separate select on first access and apply
            // the OID cut-off to both columns. They receive no cascaded saves or deletes.
            HasMany(x => x.SessaoAplicativo).KeyColumn("RSESSAODEUSO").Where("(RSESSAODEUSO > 7 AND OID > 7)").LazyLoad().ReadOnly().NotFound.Ignore().Cascade.None().Fetch.Select();
        }
    }
}
