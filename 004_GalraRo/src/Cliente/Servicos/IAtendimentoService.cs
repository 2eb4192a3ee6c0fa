/*
 * Exposes atendimento operations as a WCF service: a paged listing driven by a filters contract,
 * marking an atendimento as read or unread, fetching one by code, saving from
 * SalvarAtendimentoContract, and listing AtividadeContract entries by description.
 */
using GalraRo.Cliente.Contratos.Atendimento;
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Cliente.Servicos
{
    [ObjectMap("AtendimentoService")]
    [ServiceContract]
    public interface IAtendimentoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<AtendimentoContract> Listar(FiltrosListarAtendimentoContract filtros);
        /// <summary>
        /// DefinirLeitura and Salvar return void but are not one-way and still declare
        /// GenericFaultException, so failures come back to the caller as faults.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void DefinirLeitura(int codigoAtendimento, bool lido);
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        AtendimentoContract Obter(int codigo);
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void Salvar(SalvarAtendimentoContract contract);
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<AtividadeContract> ListarAtividadesPorDescricao(string descricao);
    }
}
