/*
 * Declares the WCF service contract for stock integration. Saving a stock record and inserting an
 * inventory are exposed as bool-returning operations with GenericFaultException faults.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Integracao.Contratos;
using System.ServiceModel;

namespace GalraRo.Integracao.Servicos
{
    [ServiceContract]
    [ObjectMap("EstoqueIntegracaoService")]
    public interface IEstoqueIntegracaoService
    {
        #region Métodos Públicos

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool Gravar(EstoqueIntegracaoContract estoqueIntegracao);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool InserirInventario(InventarioIntegracaoContract inventarioIntegracao);

        /// <summary>
        /// This method has no OperationContract, so WCF leaves it out of the service contract.
        /// Remote clients cannot call it; only code holding an implementation directly can.
        /// </summary>
        bool AtualizarEstoqueDeposito(int numeroOrdemNota);

        #endregion Métodos Públicos
    }
}
