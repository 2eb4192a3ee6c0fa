/*
 * Declares a single-operation WCF contract that stores an integration control record and reports
 * the outcome as a bool. GenericFaultException is the declared fault type.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Infrastructure.Data.Integracao.Fenix;
using System.ServiceModel;

namespace GalraRo.Integracao.Servicos
{
    [ServiceContract]
    [ObjectMap("ControleIntegracaoService")]
    public interface IControleIntegracaoService
    {
        #region Métodos Públicos

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool Gravar(ControleIntegracaoContract controleIntegracaoContract);

        #endregion Métodos Públicos
    }
}
