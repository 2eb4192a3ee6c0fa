/*
 * Delivery shift, morning 0 or afternoon 1, with matching Value texts.
 */
using GalraRo.Core.Enums;

namespace GalraRo.Comum
{
    public enum TurnosEntrega
    {
        [StringValue(Value = "0", Description = "Manhã")]
        Manha = 0,

        [StringValue(Value = "1", Description = "Tarde")]
        Tarde = 1
    }
}
