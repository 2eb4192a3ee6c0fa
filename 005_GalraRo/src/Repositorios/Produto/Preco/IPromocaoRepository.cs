/*
 * Declares queries over promotions: a paged list of promoted products, lookups by item code, and
 * checks of whether a product is in a promotion.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Produto.Contratos.Preco;
using GalraRo.Core;
namespace GalraRo.Repositorios.Produto.Preco
{
    [ObjectMap("PromocaoRepository")]
    public interface IPromocaoRepository : IRepositoryBase<Promocao>
    {
        PageMessage<ProdutoPromocao> ListarPromocoesProduto(FiltrosListarOfertasProdutoContract filtros);
        /// <summary>
        /// codigoItem is passed as a string here, while the codigoPromocao this returns is an int.
        /// </summary>
        int ObterCodigoPromocao(string codigoItem);
        Promocao ObterPorCodigoItem(string codigoItem);
        bool VerificarPromocaoProduto(int codigoPromocao, string codigoProduto);
        /// <summary>
        /// Takes only the product code, with no branch or sales-area arguments like those in
        /// IOfertaRepository.ProdutoEmOferta.
        /// </summary>
        bool ProdutoEmOferta(string codigoProduto);
    }
}
