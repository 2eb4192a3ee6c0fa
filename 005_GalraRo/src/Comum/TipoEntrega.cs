/*
 * Delivery type mapped to stored letters: Caixa 0 is "C", Expedicao 1 is "E", Futura 2 is "F".
 * Conversion goes through EnumConverter<TipoEntrega>.
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using System.ComponentModel;

namespace GalraRo.Comum
{
    [TypeConverter(typeof(EnumConverter<TipoEntrega>))]
    public enum TipoEntrega
    {
        [StringValue(Description = "Caixa", Value = "C")]
        Caixa = 0,

        [StringValue(Description = "Expedição", Value = "E")]
        Expedicao = 1,

        [StringValue(Description = "Futura", Value = "F")]
        Futura = 2
    }
}
