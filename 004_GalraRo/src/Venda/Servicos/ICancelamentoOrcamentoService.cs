/*
 * Declares the WCF contract for cancelling orders. It checks whether an order or one of its items
 * may be cancelled, fetches the order, performs the cancellation, and handles the resulting credit
 * voucher, including its PDF and print history. Every operation declares GenericFaultException
 * faults.
 */
using GalraRo.Core;
using GalraRo.Core.Security.Credentials;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Venda.Contratos.Orcamento.Cancelamento;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    [ObjectMap("CancelamentoOrcamentoService")]
    [ServiceContract]
    public interface ICancelamentoOrcamentoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool PermitidoCancelar(int numeroPedido, string codigoVendedor);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        CancelamentoOrcamentoContract ObterPedido(int numeroPedido);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool PermitidoCancelarItemPedido(int codigoItem);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void InformarObservacaoItemCancelado(int itemPedido);

        /// <summary>
        /// codigoCliente is nullable, so a cancellation may be sent without a client code. Whether
        /// a client must be chosen is asked through the separate NecessitaSelecionarCliente call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        RetornoCancelamentoOrcamentoContract CancelarOrcamento(int numeroPedido, CancelarOrcamentoContract itensACancelar, int? codigoCliente);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ComprovanteCreditoCancelamentoContract ObterComprovanteOrcamentoCancelado(int idPedidoCancelado);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void GravarHistoricoPedidoImpressaoComprovanteCredito(int idPedidoCancelado);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool NecessitaSelecionarCliente();

        /// <summary>
        /// Both filter enums are nullable. Their Comum prefix is not brought in by any using, so C#
        /// resolves it by searching the enclosing GalraRo namespaces.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        decimal ObterTotalContaReceberPeloNumeroPedido(int numeroPedido, Comum.SituacaoPrevisao? situacaoPrevisao,
                                                       Comum.CodigosSituacaoDocumentoFinanceiro? situacao);
        /// <summary>
        /// Returns the PDF as a byte array carried in the reply. The caller supplies the via
        /// number, a template url and a UserCredential, which, like any parameter, must be
        /// serializable by WCF.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        byte[] GerarPdfComprovanteCreditoCancelamento(int idPedidoCancelado, int numeroVia, string urlTemplate, UserCredential usuario);
    }
}
