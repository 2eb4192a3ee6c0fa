/*
 * Declares the WCF service contract for products within an orcamento. It covers offers, product
 * search, checking whether a product was added, markup for a product list and stock per branch.
 * Every operation declares GenericFaultException as its typed fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Contratos.Preco;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalraRo.Venda.Servicos
{
    [ObjectMap("ProdutoOrcamentoService")]
    [ServiceContract]
    public interface IProdutoOrcamentoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<OfertaProdutoContract> ListarOfertasProduto(string identificadorOrcamento, FiltrosListarOfertasProdutoContract filtros);

        /// <summary>
        /// WebInvoke maps this operation to an HTTP POST at /PesquisarProdutos with JSON request
        /// and response bodies when a web HTTP binding hosts the service. The null default for
        /// chaveMovimentacao applies only to C# callers.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        [WebInvoke(Method = "POST", UriTemplate = "/PesquisarProdutos", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        PageMessage<PesquisarProdutoContract> PesquisarProdutos(FiltrosListarProdutosContract pesquisa, string chaveMovimentacao = null);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ProdutoAdicionadoOrcamento(ProdutoAdicionadoOrcamentoContract produto);

        /// <summary>
        /// listaProdutos is one string rather than a collection, so several products share a single
        /// string whose format this contract does not fix.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ProdutoContract> ObterMarkupPesquisaProdutos(string listaProdutos, string identificadorOrcamento);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ProdutoFiliaisContract ListarEstoqueFiliaisProduto(string identificadorOrcamento, int identificador);
    }
}
