/*
 * Declares the WCF service contract for routing-control records tied to invoices. It has three
 * write operations and one paged read. Each write takes its own request contract and returns a
 * bool. The read returns invoice data in a PageMessage page for the given per-invoice parameters.
 * Every operation declares GenericFaultException as its fault type.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using System.ServiceModel;

namespace GalraRo.Integracao.Servicos
{
    [ServiceContract]
    [ObjectMap("ControleRoteirizadorNotaFiscalService")]
    public interface IControleRoteirizadorNotaFiscalService
    {
        #region Métodos Públicos

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool Gravar(ControleRoteirizadorNotaFiscalContract controleRoteirizadorNotaFiscalContract);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool AtualizarEvento(ControleRoteirizadorNotaFiscalAtualizarEventoContract controleRoteirizadorNotaFiscalAtualizarEventoContract);

        /// <summary>
        /// This parameter name starts with a capital letter. As a message element name its casing
        /// is part of the wire contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool AtualizarStatusPorNota(ControleRoteirizadorNotaFiscalAtualizarStatusPorNotaContract ControleRoteirizadorNotaFiscalAtualizarStatusPorNotaContract);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ControleRoteirizadorNotaFiscalDadosNFContract> ObterPorNota(ControleRoteirizadorNotaFiscalPorNotaContract parametros);

        #endregion Métodos Públicos
    }
}
