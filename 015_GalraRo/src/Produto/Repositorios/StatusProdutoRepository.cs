using GalraRo.Entidades.Produto;
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Produto.Repositorios
{
    /// <summary>
    /// Product statuses (STATPROCAD), saved by StatusProduto.Salvar through RepositoryBase.
    /// </summary>
    public class StatusProdutoRepository : RepositoryBase<StatusProduto>, IStatusProdutoRepository
    {
    }
}
