/*
 * Declares the WCF service contract for stock. It offers paged stock, reservation, out-of-stock
 * and integration queries, each driven by a filter contract. It also offers operations keyed by
 * product and branch codes passed as strings, and a parameter-heavy e-commerce stock query. Every
 * operation declares GenericFaultException as its fault type. Several types are written in full
 * because the same names would otherwise resolve through other imported namespaces, or because
 * their namespace is not imported.
 */
using GalraRo.Core;
using GalraRo.Comum.Contratos;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Produto.Estoque;
using GalraRo.Integracao.Contratos;
using GalraRo.Produto.Contratos.Estoque;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using System.ServiceModel;

namespace GalraRo.Produto.Servicos
{
    [ServiceContract]
    [ObjectMap("EstoqueService")]
    public interface IEstoqueService
    {
        #region Metodos Públicos

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<EstoqueContract> Consultar(FiltrosConsultarEstoqueContract filtros);

        /// <summary>
        /// Product and branch are passed as string codes, and the balance comes back as a double.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        double ConsultarEstoqueDeposito(string codigoProduto, string codigoFilial);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<FilialEstoqueIntegracaoContract> ConsultarProdutoFilialEstoqueIntegracao(FiltroProdutoEstoqueIntegracaoContract filtros);

        /// <summary>
        /// The request and result types are fully qualified, which pins them to
        /// GalraRo.Produto.Contratos.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<GalraRo.Produto.Contratos.ReservaProdutoContract> ConsultarReservasProduto(GalraRo.Produto.Contratos.FiltrosListarProdutosContract pesquisa);

        /// <summary>
        /// Only the result type is written in full; the filter type resolves through the imported
        /// namespaces.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<GalraRo.Produto.Contratos.ProdutoForaEstoqueContract> ListarProdutosForaEstoque(PesquisaProdutosForaEstoqueContract filtros);

        /// <summary>
        /// This operation takes only the product and branch codes and returns a bool.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool Salvar(string codigoProduto, string codigoFilial);

        /// <summary>
        /// GalraRo.Web is not imported in this file, so Result is written in full, and the page
        /// comes back inside it. Product identifiers are passed both as ints and as strings.
        /// considerarDataUltimaAtualizacaoEstoque defaults to true only for direct C# callers.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        GalraRo.Web.Result<PageMessage<EstoqueECommerceContract>> ConsultarEstoqueECommerce(int codigoPlataforma, int idProdutoIntegrador, int idProdutoErp, string codigoProdutoIntegrador, string codigoProdutoErp, int tamanhoPagina, int numeroPagina, bool considerarDataUltimaAtualizacaoEstoque = true);

        #endregion Metodos Públicos
    }
}
