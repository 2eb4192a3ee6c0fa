/*
 * Declares a lookup of one ProdutoPromocao by promotion id and product code.
 */
using GalraRo.Data;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Core;

namespace GalraRo.Repositorios.Produto.Preco
{
    [ObjectMap("ProdutoPromocaoRepository")]
    public interface IProdutoPromocaoRepository : IRepositoryBase<ProdutoPromocao>
    {
        ProdutoPromocao Get(int oidPromocao, string codigoProduto);
    }
}
