/*
 * Declares a one-operation WCF contract that saves an e-commerce warehouse stock contract and
 * reports the outcome as Result<string>, with GenericFaultException declared as the fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using System.ServiceModel;
using GalraRo.Web;

namespace GalraRo.Comum.Servicos
{
    [ObjectMap("EstoqueArmazemECommerceService")]
    [ServiceContract]
    public interface IEstoqueArmazemECommerceService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<string> Salvar(EstoqueArmazemECommerceContract contract);
    }
}
