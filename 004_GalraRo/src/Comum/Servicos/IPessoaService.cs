/*
 * Declares a one-operation WCF contract that lists salespeople matching a name as PessoaContract
 * items, with GenericFaultException declared as the fault.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Comum.Servicos
{
    [ObjectMap("PessoaService")]
    [ServiceContract]
    public interface IPessoaService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<PessoaContract> ListarVendedoresPorNome(string nome);
    }
}
