/*
 * Reads and writes the FilaAuditoria queue table. Rows below EnviadoComSucesso are listed, and
 * each row's last response code, status and error are written back by id. Rows with a status above
 * 2 are deleted in bulk. The update and the delete run as HQL bulk statements, which go straight
 * to the database and skip any FilaAuditoria entities already loaded in the session.
 */
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using GalraRo.Data;
using GalraRo.Repositorios;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Repositorios.Integracao;
using GalraRo.Integracao;
using NHibernate.Linq;
using System.Transactions;
using System.Net;

namespace GalraRo.Integracao.Repositorios
{
    public class FilaAuditoriaRepository : RepositoryBase<FilaAuditoria>, IFilaAuditoriaRepository
    {
        public void ExcluirRegistrosEnviadosFilaAuditoriaApi()
        {
            // Every row whose numeric Status is 3 or more is deleted, so changing the numeric
            // values of StatusFilaAuditoria changes which rows this removes.
            string hql = "DELETE FROM FilaAuditoria WHERE Status > 2";
            Session.CreateQuery(hql).ExecuteUpdate();
        }

        public IList<FilaAuditoria> ListarRequisicoesNaoAuditadas()
        {
            FilaAuditoria filaAuditoriaAlias = null;

            // Rows below EnviadoComSucesso are returned, so rows still pending or failed are listed again on
            // the next run.
            var cr = Session.QueryOver(() => filaAuditoriaAlias)
                                .Where(() => filaAuditoriaAlias.Status < (int)StatusFilaAuditoria.EnviadoComSucesso);
            return cr.List();
        }

        public void AlterarStatus(int id, HttpStatusCode codigoResposta, StatusFilaAuditoria statusRegistroFila, string descricaoErro)
        {
            // The error text is cut to its first 254 characters, so a 300-character message is
            // stored as characters 0 to 253. A null or empty message is passed through unchanged.
            if (!string.IsNullOrEmpty(descricaoErro) && descricaoErro.Length > 254)
                descricaoErro = descricaoErro.Substring(0, 254);

            string hql = "UPDATE FilaAuditoria SET UltimoCodigoResposta = :codigoResposta, Status = :statusRegistroFila, Erro = :descricaoErro WHERE Id = :id";
            Session.CreateQuery(hql).SetParameter("codigoResposta", (int)codigoResposta)
                                    .SetParameter("statusRegistroFila", (int)statusRegistroFila)
                                    .SetParameter("descricaoErro", descricaoErro)
                                    .SetParameter("id", id)
                                    .ExecuteUpdate();
        }

        public int ObterOidCliente()
        {
            // TOP 1 without ORDER BY returns any one Aplicativo row with a client id. NOLOCK reads
            // it without taking shared locks.
            var retorno = Session.CreateSQLQuery("SELECT TOP 1 OidCliente FROM Aplicativo (NOLOCK) WHERE OidCliente IS NOT NULL")
                                 .List();

            // If no row matches, the list is empty and indexing it throws, so callers get an
            // exception rather than a default id.
            return (int)retorno[0];
        }
    }
}
