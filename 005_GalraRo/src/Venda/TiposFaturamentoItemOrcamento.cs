/*
 * How a quote item is invoiced, by transfer or directly to the customer, with string codes equal
 * to the numbers.
 */
using System.ComponentModel;
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Venda
{
    [TypeConverter(typeof(EnumConverter<TiposFaturamentoItemOrcamento>))]
    public enum TiposFaturamentoItemOrcamento
    {
        [StringValue(Value = "0", Description = "Transferência")]
        Transferencia = 0,

        [StringValue(Value = "1", Description = "Direto para o cliente")]
        DiretoCliente = 1
    }
}
