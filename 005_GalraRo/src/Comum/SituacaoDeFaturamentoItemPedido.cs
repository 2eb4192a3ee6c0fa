/*
 * Billing situation of an order item: not billed, billed or cancelled. Values 0 to 2 match their
 * Value texts, and conversion goes through EnumConverter<SituacaoDeFaturamentoItemPedido>.
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using System.ComponentModel;

namespace GalraRo.Comum
{
    [TypeConverter(typeof(EnumConverter<SituacaoDeFaturamentoItemPedido>))]
    public enum SituacaoDeFaturamentoItemPedido
    {
        [StringValue(Description = "Não Faturado", Value = "0")]
        NaoFaturado = 0,

        [StringValue(Description = "Faturado", Value ="1")]
        Faturado = 1,

        [StringValue(Description = "Cancelado", Value = "2")]
        Cancelado = 2
    }
}
