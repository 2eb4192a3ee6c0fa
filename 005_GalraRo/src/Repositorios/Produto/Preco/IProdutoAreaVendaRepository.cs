/*
 * Declares a lookup of the ProdutoAreaVenda link between a product code and a sales-area code.
 */
using GalraRo.Data;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Core;
namespace GalraRo.Repositorios.Produto.Preco
{
    [ObjectMap("ProdutoAreaVendaRepository")]
    public interface IProdutoAreaVendaRepository : IRepositoryBase<ProdutoAreaVenda>
    {
        ProdutoAreaVenda Obter(string codigoProduto, int codigoAreaVenda);
    }
}
