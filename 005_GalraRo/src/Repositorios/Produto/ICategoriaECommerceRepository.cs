/*
 * CategoriaECommerce repository whose lookup pairs a category code with a platform oid, the same
 * shape as the department and brand repositories.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Produto;

namespace GalraRo.Repositorios.Produto
{
    [ObjectMap("CategoriaECommerceRepository")]
    public interface ICategoriaECommerceRepository : IRepositoryBase<CategoriaECommerce>
	{        
        CategoriaECommerce ObterPorCodigoPorPlataforma(int codigo, int oIdPlataforma);        
	}
}
