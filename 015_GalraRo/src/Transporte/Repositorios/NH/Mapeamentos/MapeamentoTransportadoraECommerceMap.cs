/*
 * Maps MapeamentoTransportadoraECommerce to MAPEAMENTOINTEGRADOR with an identity key and dynamic
 * updates, scoping each row by platform, additional-data record and branch.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Transporte;

namespace GalraRo.Transporte.Repositorios.NH.Mapeamentos
{
    public class MapeamentoTransportadoraECommerceMap : ClassMap<MapeamentoTransportadoraECommerce>
    {
        public MapeamentoTransportadoraECommerceMap()
        {
            Table("MAPEAMENTOINTEGRADOR");

            DynamicUpdate();

            Id(m => m.Id, "Id").GeneratedBy.Identity();
            Map(m => m.OidPlataforma, "RINTEGRADOR").Not.Nullable();
            Map(m => m.OidDadoAdicional, "RDADOADICIONAL").Not.Nullable();
            Map(m => m.OidFilial, "RFILIAL").Not.Nullable();
            // Pairs the carrier name used by the integrator with the ERP carrier code; both may be
            // null.
            Map(m => m.NomeTransportadoraNoIntegrador, "VALORINTEGRADOR");
            Map(m => m.CodigoTransportadoraNoERP, "VALORCORRESPONDENTE");
        }
    }
}
