/*
 * Combines the product repository contract with IRepositoryBase for Produto. It adds a paged list
 * of ProdutoControleLote scoped to an Orcamento and a bool check keyed by product and branch
 * codes.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Produto.Contratos;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("ProdutoOrcamentoRepository")]
    [FenixWrapperDependent]
    public interface IProdutoOrcamentoRepository : GalraRo.Repositorios.Produto.IProdutoRepository, IRepositoryBase<Entidades.Produto.Produto>
    {
        PageMessage<ProdutoControleLote> ListarProdutosControleLote(Entidades.Venda.Orcamento.Orcamento orcamento, FiltrosListarProdutosControleLoteContract filtros);

        bool ProdutoSemEstoqueDisponivel(string codigoProduto, string codigoFilial);
    }
}
