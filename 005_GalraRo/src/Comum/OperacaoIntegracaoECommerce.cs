using GalraRo.Core.Enums;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;

namespace GalraRo.Comum
{
    /// <summary>
    /// Implicit values from position; reordering changes every following number.
    /// </summary>
    public enum OperacaoIntegracaoECommerce
    {
        A,

        FAT,

        VAL,

        ENT,

        CON,

        IMP,

        I,
    }
}
