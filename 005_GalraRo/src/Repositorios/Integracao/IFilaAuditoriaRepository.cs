using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Integracao;
using System.Collections.Generic;
using System.Net;

namespace GalraRo.Repositorios.Integracao
{
    /// <summary>
    /// Audit queue of API requests. Records move through StatusFilaAuditoria values until they are
    /// sent.
    /// </summary>
    [ObjectMap("FilaAuditoriaRepository")]
    public interface IFilaAuditoriaRepository : IRepositoryBase<FilaAuditoria>
    {
        /// <summary>
        /// Exclui da tabela de fila de auditoria registro que já foram enviados 
        /// </summary>
        void ExcluirRegistrosEnviadosFilaAuditoriaApi();

        /// <summary>
        /// Lista todas as requisições que ainda não foram auditadas
        /// </summary>
        /// <returns>Lista de FilaAuditoria</returns>
        IList<FilaAuditoria> ListarRequisicoesNaoAuditadas();       

        /// <summary>
        /// Atualiza o status do registro da fila de auditoria
        /// </summary>
        /// <param name="id">Id do registro a ser atualizado</param>
        /// <param name="codigoResposta">Código de resposta HTTP do envio</param>
        /// <param name="statusRegistroFila">Novo status do registro na fila</param>
        /// <param name="descricaoErro">Descrição do erro ocorrido no envio</param>
        void AlterarStatus(int id, HttpStatusCode codigoResposta, StatusFilaAuditoria statusRegistroFila, string descricaoErro);

        /// <summary>
        /// Obtém o Oid do cliente que está no Web.config do projeto Api
        /// </summary>
        /// <returns>Oid do cliente</returns>
        int ObterOidCliente();
    }
}
