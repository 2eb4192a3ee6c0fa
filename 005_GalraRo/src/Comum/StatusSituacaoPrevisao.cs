/*
 * Stored codes for the same six forecast situations named in SituacaoPrevisao, here with their own
 * separate numbers.
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Comum
{
    public enum StatusSituacaoPrevisao
    {   
        Previsto = 24172,
        Consolidado = 24177,
        Confirmado = 24182,
        Liberado = 24187,
        PendentePrevisto = 28743,
        PendenteConfirmado = 28744,
    }
}
