using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using System.ServiceModel;
using GalraRo.Entidades.Comum;
using GalraRo.Web;

namespace GalraRo.Comum.Servicos
{
    /// <summary>
    /// Classe com as operações relacionadas a entidade MuLogIntegracaoSite
    /// </summary>
    [ObjectMap("MuLogIntegracaoSiteService")]
    [ServiceContract]
    public interface IMuLogIntegracaoSiteService
    {
        /// <summary>
        /// Método que criar um registro na tabela MuLogIntegracaoSite
        /// </summary>
        /// <param name="contract">Contrato com os dados para gravação</param>
        /// <returns>O resultado da operação</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<string> Salvar(MuLogIntegracaoSiteContract contract);

        /// <summary>
        /// Método que executar uma consulta na tabela MuLogIntegracaoSite
        /// </summary>
        /// <param name="filtros">Contrato com os filtros</param>
        /// <returns>Uma página com determinado registros</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<PageMessage<MuLogIntegracaoSite>> ObterLogsIntegracaoComProtocoloPendente(FiltroMuLogIntegracaoSiteContract filtros);

        /// <summary>
        /// Método que atualiza o status do protocolo na tabela MuLogIntegracaoSite
        /// </summary>
        /// <param name="contract">Contrato com os dados para gravação</param>
        /// <returns>O resultado da operação</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<string> AtualizarStatusProtocolo(MuLogIntegracaoSiteUpdateContract contract);
    }
}
