/*
 * Email security protocol. NaoDefinido is 0, so it is also the enum's default value.
 */
using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Comum
{
    public enum ProtocoloEmail
    {
        NaoDefinido = 0,

        SSL = 38082,

        TLS = 38083
    }
}
