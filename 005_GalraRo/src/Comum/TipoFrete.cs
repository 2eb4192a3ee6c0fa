/*
 * Freight responsibility, with Value text equal to the number: issuer 1, recipient 2, third
 * parties 3, and no freight 9. No member here uses 4 to 8.
 */
using GalraRo.Core.Enums;
using System.ComponentModel;

namespace GalraRo.Comum
{
    public enum TipoFrete
    {
        [StringValue(Value = "1", Description = "Por conta do emitente")]
        PorContaEmitente = 1,

        [StringValue(Value = "2", Description = "Por conta do destinatário")]
        PorContaDestinatario = 2,

        [StringValue(Value = "3", Description = "Por conta de terceiros")]
        PorContaTerceiros = 3,

        [StringValue(Value = "9", Description = "Sem frete")]
        SemFrete = 9
    }
}
