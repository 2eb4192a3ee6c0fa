/*
 * Repository contract for ProdutoAgregado entities, mapped to ProdutoAgregadoRepository, with base
 * operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entidades.NH.Produto;

namespace GalraRo.Repositorios.Produto
{
    [ObjectMap("ProdutoAgregadoRepository")]
    public interface IProdutoAgregadoRepository : IRepositoryBase<ProdutoAgregado>
    {
    }
}
