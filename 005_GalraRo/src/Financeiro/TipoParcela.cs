/*
 * Installment kinds, each tagged through StringValue with a code string equal to its number and a
 * display label, and converted by EnumConverter.
 */
using System.ComponentModel;
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Financeiro
{
    [TypeConverter(typeof(EnumConverter<TipoParcela>))]
    public enum TipoParcela
    {
        [StringValue("0", "À Vista")]
        Vista = 0,
        [StringValue("1", "Entrada")]
        Entrada = 1,
        [StringValue("2", "A Prazo")]
        Prazo = 2,
    }    
}
