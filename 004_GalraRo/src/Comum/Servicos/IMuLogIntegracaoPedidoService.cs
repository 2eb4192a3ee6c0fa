/*
 * Declares a one-operation WCF contract that saves an order integration log. Unlike the other log
 * services, it reports the outcome as Result<bool>, with GenericFaultException declared as the
 * fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using System.ServiceModel;
using GalraRo.Web;

namespace GalraRo.Comum.Servicos
{
    [ObjectMap("MuLogIntegracaoPedidoService")]
    [ServiceContract]
    public interface IMuLogIntegracaoPedidoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<bool> Salvar(MuLogIntegracaoPedidoContract contract);
    }
}
