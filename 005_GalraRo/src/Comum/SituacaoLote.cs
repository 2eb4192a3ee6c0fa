/*
 * Lot situation, released or blocked. Liberado is 0 with Value "0", so it is also the default
 * value of the enum.
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using System.ComponentModel;

namespace GalraRo.Comum
{
    [TypeConverter(typeof(EnumConverter<SituacaoLote>))]
    public enum SituacaoLote
    {
        [StringValue(Description = "Liberado", Value = "0")]
        Liberado = 0,

        [StringValue(Description = "Bloqueado", Value = "1")]
        Bloqueado = 1
    }
}
