/*
 * Repository contract for ProdutoCategoriaECommerce entities, mapped to
 * ProdutoCategoriaECommerceRepository, with only the inherited base operations.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Produto;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto
{
    [ObjectMap("ProdutoCategoriaECommerceRepository")]
    public interface IProdutoCategoriaECommerceRepository : IRepositoryBase<ProdutoCategoriaECommerce>
    {
    }
}
