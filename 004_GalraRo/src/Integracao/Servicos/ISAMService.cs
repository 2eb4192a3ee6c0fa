/*
 * Declares a single-operation WCF contract that saves a SAM record and reports the outcome as a
 * bool, with GenericFaultException faults.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using System.ServiceModel;

namespace GalraRo.Integracao.Servicos
{
    [ServiceContract]
    [ObjectMap("SAMService")]
    public interface ISAMService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool Gravar(FichaSamContract fichaSamContract);
    }
}
