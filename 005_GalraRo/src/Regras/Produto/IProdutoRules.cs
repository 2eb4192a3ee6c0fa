using GalraRo.Core;

namespace GalraRo.Regras.Produto
{
    /// <summary>
    /// Rules slot of the entity's DomainBase; the entity calls no rule of its own.
    /// </summary>
    [ObjectMap("ProdutoRules")]
    public interface IProdutoRules
    {
    }
}
