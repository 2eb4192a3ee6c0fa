using GalraRo.Core.Enums;

namespace GalraRo.Venda
{
    public enum OpcoesEntrega
    {
        [StringValue(Value = "I", Description = "Imediato")]
        Imediato = 0,
        [StringValue(Value = "P", Description = "Posterior")]
        Posterior = 1
    }
}
