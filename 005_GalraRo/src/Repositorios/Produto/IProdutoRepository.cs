/*
 * Declares the main product data access used by the rest of the program. It covers paged queries
 * that take filter contracts and return PageMessage pages, plain lists of reference data such as
 * classes, statuses and tint systems, single product lookups, existence checks and purchase-field
 * updates. A second interface in the file gives access to e-commerce subcategories by platform.
 * Most queries take the product code as a string, so callers usually resolve a product first with
 * Obter or ObterPorReferencia and then pass its code to the other methods.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Contratos.Estoque;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using GalraRo.Domain.Orcamento.Entities.FENIX.Produto;
using GalraRo.Domain.Orcamento.Entities.Produto;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using System;
using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Repositorios.Produto
{
    /// <summary>
    /// Besides ObjectMap, this contract is marked FenixWrapperDependent, as are the user,
    /// authorized-person, client-quote and delivery repositories in this program.
    /// </summary>
    [ObjectMap("ProdutoRepository")]
    [FenixWrapperDependent]
    public interface IProdutoRepository : IRepositoryBase<GalraRo.Entidades.Produto.Produto>
    {
        PageMessage<ProdutoAgregado> ConsultarAgregados(FiltrosListarProdutosContract pesquisa);

        PesquisarCorContract ConsultarCores(PesquisarCorContract filtros);

        CorProduto ConsultarCor(string codcor);

        IList<Disponibilidade> ConsultarDisponibilidade();

        PageMessage<Entidades.Produto.Estoque.Estoque> ConsultarEstoque(FiltrosConsultarEstoqueContract pesquisa);

        /// <summary>
        /// Returns a single double for a product and branch, unlike ConsultarEstoque, which returns
        /// a page of Estoque rows.
        /// </summary>
        double ConsultarEstoqueDeposito(string codigoProduto, string codigoFilial);

        PageMessage<PedidoCliente> ConsultarPedidoCliente(PesquisaPedidoClienteContract pesquisa);

        PageMessage<ReservaProduto> ConsultarReservasProduto(FiltrosListarProdutosContract pesquisa);

        PageMessage<ProdutoSimilar> ConsultarSimilares(FiltrosListarProdutosContract pesquisa);

        IList<SistemaTintometrico> ConsultarSistemaTintometrico();

        bool ExisteImagem(string codigoProduto);

        /// <summary>
        /// tipoDestino defaults to null, so callers that only need Produto entities can leave it
        /// out.
        /// </summary>
        PageMessage<GalraRo.Entidades.Produto.Produto> Listar(FiltrosListarProdutosContract filtros, Type tipoDestino = null);

        IList<Classe> ListarClasses();

        IList<StatusProduto> ListarStatusProdutos();

        /// <summary>
        /// One overload takes the Produto entity together with its code and the other takes only
        /// the code.
        /// </summary>
        IList<ImagemProduto> ListarImagens(GalraRo.Entidades.Produto.Produto produto, string codigoProduto);

        IList<ImagemProduto> ListarImagens(string codigoProduto);

        PageMessage<ProdutoForaEstoque> ListarProdutosForaEstoque(PesquisaProdutosForaEstoqueContract filtros);

        /// <summary>
        /// somenteLeitura defaults to true, so a caller that plans to change and save the returned
        /// product must pass false.
        /// </summary>
        GalraRo.Entidades.Produto.Produto Obter(string codigo, bool somenteLeitura = true);

        GalraRo.Entidades.Produto.Produto ObterPorReferencia(string referencia);

        PageMessage<Classe> PesquisarClasses(PesquisaPadraoContract pesquisa);

        /// <summary>
        /// Updates the purchase fields of the product record;
        /// IEstoqueProdutoFilialRepository.AtualizarDadosUltimaCompra takes similar values plus a
        /// branch and receipt data.
        /// </summary>
        void AtualizarCamposCompra(string codigoProduto, double quantidadeUltimaCompra,
                                   DateTime? dataUltimaCompra, double icmUltimaCompra, double precoCompra);

        string PesquisarUltimoCodigo();

        IList<OutrasReferencias> ListarOutrasReferencias(string codigo);

        /// <summary>
        /// Takes a reference and a product code and returns a string rather than a bool.
        /// </summary>
        string ConsultarJaExisteOutraReferencia(string referencia, string codigoProduto);

        /// <summary>
        /// Returns nothing and hands back the buyer name and the physical location through the two
        /// out parameters ending in _RET, so a caller needs both variables declared.
        /// </summary>
        void ObterCompradorLocalFisico(string codigoProduto, string codigoComprador, string codigoFilial,
                                       out string nomeComprador_RET, out string localFisico_RET);

        bool ValidarProdutoExiste(string codigoProduto);

        /// <summary>
        /// The usarReferencia flag selects whether referenciaProduto takes part in the existence
        /// check, while the one-argument overload above takes only the code.
        /// </summary>
        bool ValidarProdutoExiste(string codigoProduto, string referenciaProduto, bool usarReferencia);

        TributacaoProdutoContract ConsultarTributacao(FiltrosTributacaoProdutoContract filtros);

        bool ProdutoIsentoTaxaPadrao(int oidFormaDePagamento, string codigoProduto);

        IList<MovimentacaoEstoqueContract> ConsultarMovimentacoesEstoque(FiltroMovimentacaoEstoqueContract filtro);

        IList<string> ObterListaCodigoEanProduto(string codigoProduto);


        /// <summary>
        /// Both dates are nullable, disponibilidade is an array of integer codes, and the result is
        /// paged by tamanhoPagina and numeroPagina.
        /// </summary>
        PageMessage<ProdutoIntegracaoWMSContract> ObterProdutosIntegracaoWMS(DateTime? atualizadoPartirDe, DateTime? atualizadoAte, int[] disponibilidade, string estuturaClasseProduto, int tamanhoPagina, int numeroPagina);
    }

    /// <summary>
    /// Separate contract for SubCategoriaECommerce; its single lookup needs both the subcategory
    /// code and the platform id.
    /// </summary>
    [ObjectMap("SubCategoriaECommerceRepository")]
    public interface ISubCategoriaECommerceRepository : IRepositoryBase<SubCategoriaECommerce>
    {
        SubCategoriaECommerce ObterPorCodigoPorPlataforma(int codigo, int oIdPlataforma);
    }
}
