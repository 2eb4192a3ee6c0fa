/*
 * Declares a one-operation WCF contract that saves a warehouse stock log contract and returns
 * Result<string>, with GenericFaultException declared as the fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using System.ServiceModel;
using GalraRo.Web;

namespace GalraRo.Comum.Servicos
{
    [ObjectMap("MuLogEstoqueArmazemService")]
    [ServiceContract]
    public interface IMuLogEstoqueArmazemService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<string> Salvar(MuLogEstoqueArmazemContract contract);
    }
}
