/*
 * Declares a single-operation WCF contract that stores a routing-control record for a carrier and
 * reports the outcome as a bool. GenericFaultException is the declared fault type.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using System.ServiceModel;

namespace GalraRo.Integracao.Servicos
{
    [ServiceContract]
    [ObjectMap("ControleRoteirizadorTransportadoraService")]
    public interface IControleRoteirizadorTransportadoraService
    {
        #region Métodos Públicos

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool Gravar(ControleRoteirizadorTransportadoraContract controleRoteirizadorTransportadoraContract);

        #endregion Métodos Públicos
    }
}
