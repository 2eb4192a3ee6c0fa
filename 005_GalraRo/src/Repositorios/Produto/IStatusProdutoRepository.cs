/*
 * Repository contract for StatusProduto entities, mapped to StatusProdutoRepository, base
 * operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Produto;

namespace GalraRo.Repositorios.Produto
{
    [ObjectMap("StatusProdutoRepository")]
    public interface IStatusProdutoRepository : IRepositoryBase<StatusProduto>
    {
    }
}
