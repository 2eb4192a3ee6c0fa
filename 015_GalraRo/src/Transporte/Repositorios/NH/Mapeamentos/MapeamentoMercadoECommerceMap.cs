/*
 * Maps MapeamentoMercadoECommerce to MAPEAMENTOMERCADOECOMMERCE with an identity key, pairing an
 * integrator value with a corresponding value for each integrator, additional-data record, market
 * and branch.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Transporte;

namespace GalraRo.Transporte.Repositorios.NH.Mapeamentos
{
    public class MapeamentoMercadoECommerceMap : ClassMap<MapeamentoMercadoECommerce>
    {
        public MapeamentoMercadoECommerceMap()
        {
            Table("MAPEAMENTOMERCADOECOMMERCE");

            DynamicUpdate();
            LazyLoad();

            Id(x => x.Id,"Id").GeneratedBy.Identity();

            // The four reference columns are required; both paired values may be null.
            Map(x => x.OidIntegrador).Column("rIntegrador").Not.Nullable();
            Map(x => x.IdMercado).Column("IDMercado").Not.Nullable();
            Map(x => x.OidDadoAdicional).Column("rDadoAdicional").Not.Nullable();
            Map(x => x.OidFilial).Column("rFilial").Not.Nullable();
            Map(x => x.ValorIntegrador).Column("ValorIntegrador");
            Map(x => x.ValorCorrespondente).Column("ValorCorrespondente");
        }
    }
}
