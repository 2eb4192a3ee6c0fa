/*
 * Forecast situations whose Value text equals the number. The pending states are negative:
 * PendentePrevisto is -1 against Previsto 1, and PendenteConfirmado is -3 against Confirmado 3. No
 * member is 0, so default(SituacaoPrevisao) matches none of them.
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using System.ComponentModel;

namespace GalraRo.Comum
{
    [TypeConverter(typeof(EnumConverter<SituacaoPrevisao>))]
    public enum SituacaoPrevisao
    {
        [StringValue(Description = "Previsto", Value = "1")]
        Previsto = 1,

        [StringValue(Description = "Consolidado", Value = "2")]
        Consolidado = 2,

        [StringValue(Description = "Confirmado", Value = "3")]
        Confirmado = 3,

        [StringValue(Description = "Liberado", Value = "4")]
        Liberado = 4,

        [StringValue(Description = "PendentePrevisto", Value = "-1")]
        PendentePrevisto = -1,

        [StringValue(Description = "PendenteConfirmado", Value = "-3")]
        PendenteConfirmado = -3
    }
}
