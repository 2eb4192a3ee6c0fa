using GalraRo.Core;

namespace GalraRo.Regras.Comum
{
    /// <summary>
    /// Rules slot of the entity's DomainBase; the entity calls no rule of its own.
    /// </summary>
    [ObjectMap("EnderecoRules")]
    public interface IEnderecoRules
    {
    }
}
