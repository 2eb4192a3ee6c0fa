/*
 * Declares the WCF contract for exclusive-use control records keyed by table name and row oid as
 * strings: consult, add, remove, and clean up pending entries. Each operation declares
 * GenericFaultException as a fault.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using System;
using System.ServiceModel;


namespace GalraRo.Comum.Servicos
{
    [ObjectMap("ControleExclusividadeService")]
    [ServiceContract]
    public interface IControleExclusividadeService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ControleExclusividadeContract ConsultarControleDeExclusividade(String oidTabela, String nomeTabela);

        /// <summary>
        /// Besides the table and row keys, this operation takes the application session and the
        /// station name. Consult and remove need only the table and row keys.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Boolean AdicionarControleDeExclusividade(String oidTabela, String nomeTabela, Int32 sessaoAplicativo, String nomeEstacao);
        
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Boolean ExcluirControleDeExclusividade(String oidTabela, String nomeTabela);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void ExcluirRegistroPendenteOrcamento(Int32 numPedido);

        /// <summary>
        /// Defaults to false for C# callers. Passing true narrows the cleanup to
        /// exclusivity-control records, as the parameter name states.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ExcluirRegistrosPendentes(Boolean somenteControleExclusividade = false);
    }
}
