/*
 * Declares a WCF service contract, tagged for ObjectMap as ComumService, exposing one
 * parameterless operation that returns a bool.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using System.ServiceModel;

namespace GalraRo.Venda.Orcamento.Host.Manager.Wcf
{
    #region Wcf-Service-Interface

    [ObjectMap("ComumService")]
    [ServiceContract]
    public interface IComumService
    {
        #region EstouVivo

        /// <summary>
        /// FaultContract lets clients receive faults carrying GenericFaultException details rather
        /// than a generic failure.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool EstouVivo();

        #endregion EstouVivo
    }
    #endregion Wcf-Service-Interface
}
