/*
 * Maps Aplicativo onto table APLICATIVO, with an application-assigned OID.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Seguranca
{
    public class AplicativoMap : ClassMap<Aplicativo>
    {
        public AplicativoMap()
        {
            Table("APLICATIVO");
            LazyLoad();
            DynamicUpdate();
            Id(x => x.Oid).Column("OID").GeneratedBy.Assigned();
            // Marks the whole entity read-only, so NHibernate writes no changes made to loaded
            // instances.
            ReadOnly();
            // Rows with OID 7 or lower, such as OID 3, are filtered out of the SQL NHibernate
            // issues for this class.
            Where("OID > 7");

            Map(x => x.Chave).Column("CHAVE");
            Map(x => x.LimiteDeSessoes).Column("LIMITEDESESSOES");
            Map(x => x.Licenciado).Column("LICENCIADO");
            Map(x => x.Validade).Column("VALIDADE");
            Map(x => x.Versao).Column("VERSAO");
            Map(x => x.Dominio).Column("DOMINIO");
            Map(x => x.OidCliente).Column("oidcliente");
        }
    }
}
