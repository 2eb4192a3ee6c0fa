/*
 * Credit types whose Value text is one more than the number: Normal is 0 with "1", and NaoDefinido
 * is 3 with "4". The number and the text are therefore not interchangeable.
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using System.ComponentModel;

namespace GalraRo.Comum
{
    [TypeConverter(typeof(EnumConverter<TipoCredito>))]
    public enum TipoCredito
    {
        [StringValue(Description = "Normal", Value = "1")]
        Normal = 0,

        [StringValue(Description = "Bloqueado", Value = "2")]
        Bloqueado = 1,

        [StringValue(Description = "Liberado", Value = "3")]
        Liberado = 2,

        [StringValue(Description = "Não definido", Value = "4")]
        NaoDefinido = 3
    }
}
