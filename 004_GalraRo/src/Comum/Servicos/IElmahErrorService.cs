/*
 * Declares a one-operation WCF contract that stores an error record and returns its Guid, with
 * GenericFaultException declared as the fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using System;
using System.ServiceModel;

namespace GalraRo.Comum.Servicos
{
    [ObjectMap("ElmahErrorService")]
    [ServiceContract]
    public interface IElmahErrorService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Guid Criar(ElmahErrorContract elmahError);
    }
}
