/*
 * Maps CaracteristicaECommerce to CARACTERISTICA_ECOMMERCE with an identity ID and three plain
 * columns, the platform one held as a raw value rather than a reference; only changed columns are
 * sent on update.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Produto;
using System.Diagnostics.CodeAnalysis;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Produto
{
    [ExcludeFromCodeCoverage]
    public class CaracteristicaECommerceMap : ClassMap<CaracteristicaECommerce>
    {
        public CaracteristicaECommerceMap()
        {
            Table("CARACTERISTICA_ECOMMERCE");
            DynamicUpdate();

            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.OidPlataforma, "Rplataforma");
            Map(m => m.Codigo, "Codigo");
            Map(m => m.Nome, "Nome");
        }
    }
}
