/*
 * Declares a single-operation WCF contract that returns a paged list of integration codes matching
 * a filter contract, with GenericFaultException as the declared fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Integracao.Contratos;
using System.ServiceModel;

namespace GalraRo.Integracao.Servicos
{
    [ServiceContract]
    [ObjectMap("CodigoIntegracaoService")]
    public interface ICodigoIntegracaoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<CodigoIntegracaoContract> Listar(FiltroCodigoIntegracaoContract filtros);
    }
}
