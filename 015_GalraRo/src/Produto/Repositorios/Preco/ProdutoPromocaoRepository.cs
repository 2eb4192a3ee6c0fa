/*
 * Finds the row tying one product to one promotion by the promotion's Codigo and the product's
 * code; Take(1) returns an unordered first match instead of failing on several, and null when
 * none.
 */
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Produto.Repositorios.Preco
{
    /// <summary>
    /// Products of a promotion (PRODUTOPROMOCAO).
    /// </summary>
    public class ProdutoPromocaoRepository : RepositoryBase<ProdutoPromocao>, IProdutoPromocaoRepository
    {
        public ProdutoPromocao Get(int oidPromocao, string codigoProduto)
        {
            return Session.QueryOver<ProdutoPromocao>()
                .Where(p => p.Promocao.Codigo == oidPromocao && p.Produto.Codigo == codigoProduto)
                .Take(1)
                .SingleOrDefault();
        }
    }
}
