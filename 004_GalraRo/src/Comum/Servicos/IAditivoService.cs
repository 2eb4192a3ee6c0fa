/*
 * Declares the WCF contract for creating addenda and listing them by additional-data oid. Both
 * operations declare GenericFaultException as a fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Comum.Servicos
{
    [ObjectMap("AditivoService")]
    [ServiceContract]
    public interface IAditivoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        int Criar(AditivoContract aditivo);

        /// <summary>
        /// Web.Result is written with a partial namespace because this file has no using for it.
        /// The oidItem default of 0 is filled in at C# call sites only, not by the service.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Web.Result<IList<AditivoGetContract>> ObterAditivosPorDadoAdicional(int oidDadoAdicional, int oidItem = 0);
    }
}
