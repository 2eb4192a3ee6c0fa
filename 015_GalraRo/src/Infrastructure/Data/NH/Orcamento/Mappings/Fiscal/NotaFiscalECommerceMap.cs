/*
 * Maps e-commerce invoice rows onto NOTA_FISCAL_ECOMMERCE with a database identity key, holding
 * the order numbers, cancellation, delivery statuses and delivery date.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Fiscal.NotaFiscal;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Fiscal
{
    public class NotaFiscalECommerceMap : ClassMap<NotaFiscalECommerce>
    {
        public NotaFiscalECommerceMap()
        {
            // Without DynamicUpdate, each update writes every mapped column.
            Table(@"NOTA_FISCAL_ECOMMERCE");
            Id(x => x.Id, @"ID").GeneratedBy.Identity();
            Map(x => x.NumeroPedido).Column(@"NUMPED");
            Map(x => x.NumeroOrdem).Column(@"NUMORD");
            Map(x => x.Cancelado).Column(@"CANCELADO");
            Map(x => x.StatusEntrega).Column(@"STATUSENTREGA");
            Map(x => x.StatusEntregaSite).Column(@"STATUSENTREGASITE");
            Map(x => x.DataEntrega).Column(@"DTENTREGA");
        }
    }
}
