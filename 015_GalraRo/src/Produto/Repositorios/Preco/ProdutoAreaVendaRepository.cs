/*
 * Looks up one product's price row for a sale area by the product's code and the row's own Codigo;
 * SingleOrDefault gives null when nothing matches and fails if several rows match.
 */
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Produto.Repositorios.Preco
{
    /// <summary>
    /// Prices of a product in a sale area (AREAPRECAD).
    /// </summary>
    public class ProdutoAreaVendaRepository : RepositoryBase<ProdutoAreaVenda>, IProdutoAreaVendaRepository
    {
        public ProdutoAreaVenda Obter(string codigoProduto, int codigoAreaVenda)
        {
            return Session.QueryOver<ProdutoAreaVenda>()
                .Where(p => p.Produto.Codigo == codigoProduto && p.Codigo == codigoAreaVenda)
                .SingleOrDefault();
        }
    }
}
