/*
 * Declares a single-operation WCF contract that fetches a third-party integration setting by
 * integrator id and internal name. GenericFaultException is the declared fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Integracao.Contratos;
using System.ServiceModel;

namespace GalraRo.Integracao.Servicos
{
    [ServiceContract]
    [ObjectMap("ParametrizacaoIntegracaoTerceirosService")]
    public interface IParametrizacaoIntegracaoTerceirosService
    {
        #region Métodos Públicos

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ParametrizacaoIntegracaoTerceirosContract Obter(int oidIntegrador, string nomeInterno);

        #endregion Métodos Públicos
    }
}
