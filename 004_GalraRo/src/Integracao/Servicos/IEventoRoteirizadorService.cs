/*
 * Declares the WCF service contract for routing events. It reads the id of the last stored event,
 * saves an event and lists the events not yet processed, each with GenericFaultException as the
 * declared fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Integracao.Servicos
{
    [ServiceContract]
    [ObjectMap("EventoRoteirizadorService")]
    public interface IEventoRoteirizadorService
    {
        #region Métodos Públicos

        /// <summary>
        /// This operation returns only an int id, not the event itself.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        int ObterIdUltimoEventoRoteirizador();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool Gravar(EventoRoteirizadorContract eventoRoteirizador);

        /// <summary>
        /// It takes no filter and returns an unpaged list.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<EventoRoteirizadorContract> ListarEventosNaoProcessados();

        #endregion Métodos Públicos
    }
}
