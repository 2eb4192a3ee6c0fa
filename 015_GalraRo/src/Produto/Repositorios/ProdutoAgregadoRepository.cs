/*
 * Repository for ProdutoAgregado with no queries of its own; it uses only what RepositoryBase
 * provides.
 */
namespace GalraRo.Produto.Repositorios
{
    using Domain.Orcamento.Entidades.NH.Produto;
    using GalraRo.Repositorios.Produto;
    using Spring.Data.NHibernate;

    public class ProdutoAgregadoRepository : RepositoryBase<ProdutoAgregado>, IProdutoAgregadoRepository
    {
    }
}
