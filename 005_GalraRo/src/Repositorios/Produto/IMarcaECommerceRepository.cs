/*
 * MarcaECommerce repository whose lookup pairs a brand code with a platform oid, like the category
 * and department repositories.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Produto;

namespace GalraRo.Repositorios.Produto
{
    [ObjectMap("MarcaECommerceRepository")]
    public interface IMarcaECommerceRepository : IRepositoryBase<MarcaECommerce>
    {        
        MarcaECommerce ObterPorCodigoPorPlataforma(int codigo, int oIdPlataforma); 
    }
}
