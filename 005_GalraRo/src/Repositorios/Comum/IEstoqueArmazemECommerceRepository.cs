/*
 * Defines e-commerce warehouse stock access, fetching one record by a string product code and an
 * int warehouse id.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("EstoqueArmazemECommerceRepository")]
    public interface IEstoqueArmazemECommerceRepository : IRepositoryBase<EstoqueArmazemECommerce>
    {
        EstoqueArmazemECommerce ObterPorCodigoProdutoArmazem(string codigoProduto, int idArmazem);
    }
}
