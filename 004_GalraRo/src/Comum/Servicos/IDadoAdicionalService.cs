/*
 * Declares a one-operation WCF contract that looks up additional-data definitions by name and
 * returns them as a list, with GenericFaultException declared as the fault.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Comum.Servicos
{
    [ObjectMap("DadoAdicionalService")]
    [ServiceContract]
    public interface IDadoAdicionalService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<DadoAdicionalContract> ListarPorNome(string nome);
    }
}
