/*
 * Declares the WCF service contract for customer operations: queries over follow-ups, credits,
 * financial records, purchases and settled documents, plus creating, loading, searching and saving
 * customers and producing credit-note print data. Every operation is an OperationContract that
 * declares GenericFaultException as a fault, so failures reach clients as that typed SOAP fault.
 * Several queries share PesquisaClienteConsultasPadraoContract as input. The paged searches return
 * a PageMessage of contracts, while the lookups keyed by a single code return plain lists.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Financeiro.Contratos;
using System;
using GalraRo.Core.Services.Exceptions;
using System.Collections.Generic;
using System.ServiceModel;
using GalraRo.Core.Security.Credentials;
using GalraRo.Domain.Orcamento.Contracts.Cliente;
using GalraRo.Data.Pagging;

namespace GalraRo.Cliente.Servicos
{
    [ObjectMap("ClienteService")]
    [ServiceContract]
    public interface IClienteService
    {
        /// <summary>
        /// Returns the same AcompanhamentoContract type as
        /// IAcompanhamentoService.PesquisarAcompanhamento, but wrapped in a PageMessage page
        /// instead of an unpaged sequence.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<AcompanhamentoContract> ConsultarAcompanhamento(PesquisaClienteConsultasPadraoContract pesquisa);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        CreditosClienteContract ConsultarCreditos(PesquisaClienteConsultasPadraoContract pesquisa);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        FichaFinanceiraContract ConsultarFichaFinanceira(PesquisaClienteConsultasPadraoContract pesquisa);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        LimiteCreditoContract ConsultarLimiteCredito(PesquisaClienteConsultasPadraoContract pesquisa);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ClienteContract CriarCliente();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        string ObterNomeDadoAdicionalClienteMais();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ItemPedidoContract> ListarCompras(ListarComprasContract filtros);

        /// <summary>
        /// Takes only a customer code and no paging filter, so the whole result comes back as one
        /// IList.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<FichaCrediarioContract> ListarFichaCrediario(int codigoCliente);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<DocumentosQuitadosContract> ListarDocumentosQuitados(ListarDocumentosQuitadosContract filtro);

        /// <summary>
        /// Keyed by the customer oid alone, while the matching listing at ListarDocumentosQuitados
        /// takes a filter contract. The total is a single decimal and is not tied to any page of
        /// that listing.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        decimal ObterValorTotalDocumentosQuitados(int oidCliente);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<HistoricoLimiteCreditoContract> ListarHistoricoLimiteCredito(ListarHistoricoLimiteCreditoContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<SegmentoContract> ListarSegmentos();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ItemPedidoContract> ListarUltimasCompras(ListarUltimasComprasContract listarUltimasCompras);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ObrigatorioInformarEmail(string numeroCpfCnpj);

        /// <summary>
        /// The false default is compiled into each C# call site that omits the argument. It is not
        /// part of the operation, so clients built from service metadata must pass the flag
        /// themselves.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ClienteContract ObterCliente(int codigoCliente, bool criarInstanciaSeNaoExistir = false);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ClienteContract ObterIndicador(int codigoIndicador);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        int CadastroSimplificado(CadastroClienteSimplificadoContract cliente);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ClienteContract> PesquisarClientes(PesquisaClienteContract pesquisa);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PesquisarDocumentosAbertoContract PesquisarDocumentos(PesquisaClienteConsultasPadraoContract pesquisa);

        /// <summary>
        /// Returns a ClienteContract instead of void. WCF serializes arguments by value, so a
        /// remote caller sees any change the service makes to the customer only through this return
        /// value.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ClienteContract Salvar(ClienteContract clienteContract);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<CategoriaContract> ListarCategorias();

        /// <summary>
        /// Produces the same CreditoClienteRelatorioContract list type that
        /// GravarImpressaoNotaCredito accepts, so a caller can pass this result straight to that
        /// operation.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<CreditoClienteRelatorioContract> ObterCreditoClienteImpressao(IList<int> creditos);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void GravarImpressaoNotaCredito(IList<CreditoClienteRelatorioContract> creditoClienteRelatorio, string codigoVendedorLogado);

        /// <summary>
        /// Credits arrive here as a string, not the IList&lt;int&gt; used by
        /// ObterCreditoClienteImpressao. The caller's UserCredential travels as an ordinary
        /// parameter, and the result is raw bytes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Byte[] GerarPdfCreditoCliente(string creditos, string urlTemplate, UserCredential usuario, string codigoVendedorLogado);
    }
}
