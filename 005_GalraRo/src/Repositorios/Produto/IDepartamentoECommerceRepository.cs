/*
 * DepartamentoECommerce repository whose lookup pairs a department code with a platform oid,
 * matching the category and brand repositories.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Produto;

namespace GalraRo.Repositorios.Produto
{
    [ObjectMap("DepartamentoECommerceRepository")]
    public interface IDepartamentoECommerceRepository : IRepositoryBase<DepartamentoECommerce>
	{
        DepartamentoECommerce ObterPorCodigoPorPlataforma(int codigo, int oIdPlataforma);
	}
}
