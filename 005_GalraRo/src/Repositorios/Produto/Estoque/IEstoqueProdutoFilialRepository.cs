/*
 * Declares data access for branch-level product stock (EstoqueProdutoFilial). It covers single
 * lookups by product and branch, lot-control checks, paged queries for integration and e-commerce
 * stock, and writes for purchase data, stock and reserved quantities. Besides the generic
 * IRepositoryBase members, callers pick a method by which codes they hold and by whether they need
 * one row or a PageMessage page.
 */
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Contracts.Produto.Estoque;
using GalraRo.Integracao.Contratos;
using System;

namespace GalraRo.Repositorios.Produto.Estoque
{

    [ObjectMap("EstoqueProdutoFilialRepository")]
    public interface IEstoqueProdutoFilialRepository : IRepositoryBase<EstoqueProdutoFilial>
    {
        /// <summary>
        /// Obter and ObterPorCodigoProdutoEhFilial take the same two codes and return the same
        /// type, so the signatures alone do not tell them apart.
        /// </summary>
        EstoqueProdutoFilial Obter(string codigoProduto, string codigoFilial);
        /// <summary>
        /// This check takes only the product code, while ProdutoTemControleDeLote below also takes
        /// a branch code.
        /// </summary>
        bool VerificaProdutoControlaLote(string codigoProduto);

        EstoqueProdutoFilial ObterPorCodigoProdutoEhFilial(string codigoProduto, string codigoFilial);

        /// <summary>
        /// Returns decimal, while the update methods in this interface take quantities as double,
        /// so values moving between them need a conversion.
        /// </summary>
        decimal ObterEstoqueIntegracao(string codigoProduto, string codigoFilial, string codigoDeposito);

        PageMessage<EstoqueProdutoFilial> ConsultarProdutoFilialEstoqueIntegracao(FiltroProdutoEstoqueIntegracaoContract pesquisa);

        /// <summary>
        /// Paging is set by tamanhoPagina and numeroPagina, and
        /// considerarDataUltimaAtualizacaoEstoque is true when omitted, so a caller must pass false
        /// to turn that date filter off.
        /// </summary>
        PageMessage<EstoqueECommerceContract> ObterEstoqueECommerce(int codigoPlataforma, int idProdutoIntegrador, int idProdutoErp, string codigoProdutoIntegrador, string codigoProdutoErp, int tamanhoPagina, int numeroPagina, bool considerarDataUltimaAtualizacaoEstoque = true);
        
        /// <summary>
        /// Both dates are nullable and the quantities, ICMS value and price are double, so a caller
        /// can pass null for a missing receipt or purchase date.
        /// </summary>
        void AtualizarDadosUltimaCompra(string codProduto, string codFilial, double quantidadeUltimoRecebimento,
            DateTime? dataUltimoRecebimento, double quantidadeUltimaCompra, DateTime? dataUltimaCompra, double valorIcmsUltimaCompra, double precoCompra);
    
        /// <summary>
        /// The parameter order here is branch before product, unlike the other methods in this
        /// interface, which take the product code first.
        /// </summary>
        void AtualizarEstoque(string codigoFilial, string codigoProduto, bool emTransito, double quantidade, double quantidadeReservada);
        void AtualizarQuantidadeReservada(string codigoProduto, string codigoFilial, double quantidadeSomar);
        bool ProdutoTemControleDeLote(string codigoProduto, string codigoFilial);
    }
}
