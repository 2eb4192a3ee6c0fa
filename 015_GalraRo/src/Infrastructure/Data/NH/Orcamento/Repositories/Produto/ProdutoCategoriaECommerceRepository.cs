/*
 * Gives ProdutoCategoriaECommerce entities a repository with no members of its own, so all its
 * data access comes from RepositoryBase.
 */
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Produto;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Produto
{
    public class ProdutoCategoriaECommerceRepository : RepositoryBase<ProdutoCategoriaECommerce>, IProdutoCategoriaECommerceRepository
    {

    }
}
