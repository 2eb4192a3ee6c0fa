/*
 * Declares queries about product offers. Two general methods, ObterPrecoEmOferta and
 * ProdutoEmOferta, take flags for checking stock and payment method plus an optional branch and
 * sales areas. The many named variants after them fix some of those choices in their names, one
 * variant per combination. One method returns the price as a double and the other answers whether
 * a product is on offer, and both share the same filter parameters.
 */
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Produto.Contratos.Preco;
using GalraRo.Core;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Produto.Preco
{
    [ObjectMap("OfertaRepository")]
    public interface IOfertaRepository : IRepositoryBase<Oferta>
    {
        /// <summary>
        /// Returns a page of offers driven by FiltrosListarOfertasProdutoContract, which
        /// IPromocaoRepository.ListarPromocoesProduto also uses.
        /// </summary>
        PageMessage<Oferta> ListarOfertasProduto(FiltrosListarOfertasProdutoContract filtros);
        /// <summary>
        /// Optional parameters default to no branch, no sales-area filter and no payment-method
        /// check, so a call with only the product code and verificarEstoque gives the widest
        /// lookup.
        /// </summary>
        double ObterPrecoEmOferta(string codigoProduto, bool verificarEstoque, string codigoFilial = null, IList<int> codigosAreasVenda = null, bool verificarFormaPagamento = false);
        double ObterPrecoEmOfertaComEstoque(string codigoProduto, IList<int> codigosAreasVenda = null);
        double ObterPrecoEmOfertaComEstoquePorFormaPagamento(string codigoProduto, IList<int> codigosAreasVenda = null);
        double ObterPrecoEmOfertaSemEstoqueComFilial(string codigoProduto, string codigoFilial, IList<int> codigosAreasVenda = null);
        double ObterPrecoEmOfertaSemEstoqueSemFilial(string codigoProduto, IList<int> codigosAreasVenda = null);
        double ObterPrecoOfertaComEstoqueFilial(string codigoProduto, string codigoFilial, IList<int> codigosAreasVenda = null);
        bool ProdutoEmOferta(string codigoProduto, bool verificarEstoque, string codigoFilial = null, IList<int> codigosAreasVenda = null, bool verificarFormaPagamento = false);
        bool ProdutoEmOfertaComEstoque(string codigoProduto, IList<int> codigosAreasVenda = null);
        /// <summary>
        /// This variant has no codigosAreasVenda parameter, unlike its neighbours.
        /// </summary>
        bool ProdutoEmOfertaComEstoqueFilial(string codigoProduto, string codigoFilial);
        bool ProdutoEmOfertaComEstoquePorFormaPagamento(string codigoProduto, IList<int> codigosAreasVenda = null);
        bool ProdutoEmOfertaSemEstoque(string codigoProduto, IList<int> codigosAreasVenda = null);
        bool ProdutoEmOfertaSemEstoqueComFilial(string codigoProduto, string codigoFilial, IList<int> codigosAreasVenda = null);
        bool ProdutoEmOfertaSemEstoqueSemFilial(string codigoProduto, IList<int> codigosAreasVenda = null);
        /// <summary>
        /// Here the product code is an int, while every other method in this interface takes it as
        /// a string.
        /// </summary>
        Oferta ObterOfertaPorProdutoEItemOferta(int codigoProduto, int codigoItem);
    }
}
