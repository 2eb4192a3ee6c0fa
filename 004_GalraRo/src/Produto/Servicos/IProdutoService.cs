/*
 * Declares the WCF service contract for products. It covers queries over products, aggregated and
 * similar products, classes, statuses, colors, branches, pre-sales, taxation and stock movements,
 * and saves products, classes, statuses and promotions. Every operation is marked
 * OperationContract and declares GenericFaultException in a FaultContract, so errors can reach
 * clients as typed faults carrying that detail. Several listings take a filter contract and return
 * a PageMessage, while lookups return an IList or a single contract. The contract sets no session
 * mode and no initiating or terminating operations, so it imposes no order of calls.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Produto.Contratos;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraRo.Comum.Contratos;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using GalraRo.Produto.Contratos.Preco;
using GalraRo.Venda.Contratos.Orcamento;

namespace GalraRo.Produto.Servicos
{
    /// <summary>
    /// ServiceContract exposes the interface through WCF under its default contract name, which is
    /// the interface name, and ObjectMap tags it with the string "ProdutoService".
    /// </summary>
    [ObjectMap("ProdutoService")]
    [ServiceContract]
    public interface IProdutoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ProdutoAgregadoContract> ConsultarAgregados(FiltrosListarProdutosContract pesquisa);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<DisponibilidadeContract> ConsultarDisponibilidade();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<PedidoClienteContract> ConsultarPedidoCliente(PesquisaPedidoClienteContract pesquisa);

        /// <summary>
        /// WCF uses parameter names such as VendedorId and CodigoCliente as element names in the
        /// request message, so renaming them changes the wire contract for existing clients.
        /// CodigoCliente is nullable, so a request may carry no client code.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<HistoricoPesquisaContract> ConsultarPesquisaProduto(int oidUsuario, int idFiltro, string VendedorId, int? CodigoCliente, bool checkFiltrarCliente);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ProdutoSimilarContract> ConsultarSimilares(FiltrosListarProdutosContract pesquisa);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<SistemaTintometricoContract> ConsultarSistemaTintometrico();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ProdutoContract> Listar(FiltrosListarProdutosContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        double ObterPrecoAreaVenda(string codigoProduto, int oidAreaVenda);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        string ObterTiposEntregaPermitido(string codigoProduto, string codigoFilial);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ClasseContract> ListarClasses(FiltrosListarClassesContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<StatusProdutoContract> ListarStatusProdutos();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ClasseContract> ListarTodasClasses();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ProdutoContract ObterProduto(string id);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ClasseContract> PesquisarClasses(PesquisaPadraoContract pesquisa);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PesquisarCorContract PesquisarCor(PesquisarCorContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ProdutoFiliaisContract ListarFiliaisProduto(string codigoProduto);

        /// <summary>
        /// Salvar returns a string, SalvarClasse a bool, and SalvarStatusProdutos nothing. The void
        /// operations are still request-reply because IsOneWay is not set, so callers wait for the
        /// reply and still receive faults.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        string Salvar(ProdutoContract produto);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool SalvarClasse(ClasseContract contract);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void SalvarStatusProdutos(StatusProdutoContract contract);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void VerificarUnidadeCadastrada(IList<UnidadeMedidaContract> listaOriginal);

        /// <summary>
        /// Because the operation takes two parameters, WCF wraps the offer list and
        /// codigoProdutoNovo in one request message, each under its own parameter name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void SalvarPromocao(IList<OfertaProdutoContract> contract, string codigoProdutoNovo);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ProdutoAgregadoSugeridoContract> SugerirProdutoAgregado(FiltrosProdutoAgregadoSugeridoContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<PreVendaContract> ObterPreVendas(FiltrosPreVendasContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        TributacaoProdutoContract ConsultarTributacao(FiltrosTributacaoProdutoContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<MovimentacaoEstoqueContract> ConsultarMovimentacoesEstoque(FiltroMovimentacaoEstoqueContract filtro);

        /// <summary>
        /// Page size and page number arrive as separate ints rather than inside a filter contract.
        /// Both date bounds are nullable, so either may be sent as null, and disponibilidade
        /// travels as an int array.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ProdutoIntegracaoWMSContract> ObterProdutosIntegracaoWMS(DateTime? atualizadoPartirDe, DateTime? atualizadoAte, int[] disponibilidade, int tamanhoPagina, int numeroPagina);
    }
}
