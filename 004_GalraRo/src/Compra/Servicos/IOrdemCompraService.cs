/*
 * Declares the WCF contract for purchase orders: a check on the logged-in user, a paged search,
 * approval and rejection, attachment retrieval and requester lookup. Each operation declares
 * GenericFaultException as a fault.
 */
using GalraRo.Compra.Contratos;
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Compra.Servicos
{
    [ObjectMap("OrdemCompraService")]
    [ServiceContract]
    public interface IOrdemCompraService
    {
        /// <summary>
        /// Takes no arguments, so anything it checks must come from the service's own context
        /// rather than from the request.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ValidaUsuarioLogadoEAlcada();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<OrdemCompraContract> PesquisarOrdemCompra(PesquisarOrdemCompraContract filtros);

        /// <summary>
        /// Approval and rejection are separate operations with their own contracts, and both report
        /// their outcome as a bool.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool AprovarOrdemCompra(AprovarOrdemCompraContract aprovarOrdemCompra);
        
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool NaoAprovarOrdemCompra(NaoAprovarOrdemCompraContract naoAprovarOrdemCompra);

        /// <summary>
        /// Returns descriptors of the attachments only. The content of one attachment is fetched
        /// separately through ObterAnexo, which returns raw bytes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IEnumerable<ListaDeAnexosContract> ObterListaDeAnexos(ObterListaDeAnexosContract obterListaDeAnexos);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        byte[] ObterAnexo(ObterAnexoContract obterAnexo);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IEnumerable<SolicitanteContract> ObterSolicitantesParaOrdemDeCompra(int usuarioId);
    }
}
