/*
 * Keeps rows in CONTROLEEXCLUSIVIDADE that mark a record, identified by table name and OID, as
 * held by an application session and user. It offers a lookup, two inserts, a delete by key and a
 * cleanup pass. The cleanup removes stale or orphaned entries and clears the 'Y' maintenance flag
 * (sitmanut) on PEDICLICAD orders that are no longer held. Apart from the lookup, every operation
 * is raw SQL run on the current session.
 */
using System;
using System.Linq;
using NHibernate.Linq;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Comum;
using GalraRo.Core.Exceptions;
using GalraRo.Security;

using System.Data;
using Spring.Transaction.Interceptor;
using NHibernate;

namespace GalraRo.Dominio.Repositorios 
{
	///	<summary>
	/// Repository de ControleExclusividade
	///	</summary>
	public class ControleExclusividadeRepository : RepositoryBase<ControleExclusividade>, IControleExclusividadeRepository
	{

        /// <summary>
        /// Consulta se já existe o controle de exclusividade
        /// </summary>
        /// <param name="oidTabela">Código de identificção do registro</param>
        /// <param name="nomeTabela">Nome da tabela que está relacionada com o controle de exclusividade</param>
        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public ControleExclusividade ConsultarControleDeExclusividade(string oidTabela, string nomeTabela)
        {
            // Unassigned alias used only inside the QueryOver lambdas.
            ControleExclusividade ce = null;

            // Take(1) keeps SingleOrDefault from throwing when duplicate entries exist; when none
            // exists, null is returned.
            return Session.QueryOver<ControleExclusividade>(() => ce)
                .Where(() => ce.OidTabela == oidTabela && ce.NomeTabela == nomeTabela)
                .ReadOnly().Take(1).SingleOrDefault();
        }


        public void ExcluirRegistroPendenteOrcamento(Int32 numPedido)
        {
            // Only positive order numbers other than 7 do anything; any other value is a silent
            // no-op.
            if (numPedido > 0 && numPedido != 7)
            {
                #region Excluir no controle de exclusividade.

                try
                {
                    // Removes this order's entries stored under table name 'PEDICLICAD'. Errors
                    // are swallowed, so the flag step below still runs.
                    var query = this.Session.CreateSQLQuery("delete CONTROLEEXCLUSIVIDADE where NOMETABELA = 'PEDICLICAD' AND OIDTABELA = " + numPedido.ToString());
                    query.ExecuteUpdate();
                }
                catch
                {

                }

                #endregion

                #region Limpar Flag Situação de Manutenção.

                try
                {
                    // Clears the 'Y' maintenance flag on this order only; a failure here is
                    // ignored too.
                    var query = this.Session.CreateSQLQuery("update pediclicad set sitmanut = '' where sitmanut = 'Y' and numped = " + numPedido.ToString());
                    query.ExecuteUpdate();
                }
                catch
                { }

                #endregion
            }
        }

        /// <summary>
        /// Runs four cleanup steps in order. Errors in the first are ignored, errors in the later
        /// ones propagate, and true is returned once all finish.
        /// </summary>
        public bool ExcluirRegistrosPendentes(bool somenteControleExclusividade = false)
        {


            #region Excluir processo de atualização do Fenix que deu erro

            try
            {

                // Closes open session rows matching these filters whose INICIO is at least two
                // days old; GETDATE() - 2 subtracts two days.
                var atualizacao = this.Session.CreateSQLQuery(@"UPDATE SESSAOAPLICATIVO SET TERMINO = GETDATE()
                                                    WHERE RSESSAODEUSO = 7
                                                        AND RAPLICATIVO = 15892
                                                        AND EXECUTAVEL LIKE 'REST-%'
                                                        AND TERMINO IS NULL
                                                        AND INICIO <= GETDATE() - 2");
                atualizacao.ExecuteUpdate();
            }
            catch
            {

            }

            #endregion

            // Removes entries whose DTINICIO is more than one day old.
            var sql = @"DELETE FROM CONTROLEEXCLUSIVIDADE
                        WHERE
	                        (DTINICIO < GETDATE() - 1)";

            var query = this.Session.CreateSQLQuery(sql);
            query.ExecuteUpdate();

            // Removes entries tied to sessions whose TERMINO is set. The match is on OIDTABELA
            // alone, so entries of any table sharing that OID go too.
            sql += @"DELETE FROM CONTROLEEXCLUSIVIDADE
                     WHERE
	                     (OIDTABELA IN
				                    (SELECT R.OIDTABELA
				                     FROM CONTROLEEXCLUSIVIDADE AS R INNER JOIN SESSAOAPLICATIVO AS S WITH (NOLOCK) ON R.rSessaoAplicativo = S.OID
				                     WHERE (S.OID > 7) AND (S.TERMINO IS NOT NULL)))";

            query = this.Session.CreateSQLQuery(sql);
            query.ExecuteUpdate();

            // Runs after the deletes, so orders freed by them have their 'Y' flag cleared when no
            // PEDICLICAD entry remains.
            sql += @"UPDATE PEDICLICAD
                     SET sitmanut = ''
                     WHERE
	                     (sitmanut = 'Y')
	                     AND (numped NOT IN
					                     (SELECT OIDTABELA
					                      FROM CONTROLEEXCLUSIVIDADE AS C WITH (NOLOCK)
					                      WHERE (NOMETABELA = 'PEDICLICAD')))";

            query = this.Session.CreateSQLQuery(sql);
            query.ExecuteUpdate();
            return true;
        }


        /// <summary>
        /// Inserts with an empty DOCUMENTO and the server's GETDATE(). Returns true on success and
        /// false on any exception; the message stays in a local.
        /// </summary>
        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public Boolean Inserir(String oidTabela, String nomeTabela, Int32 sessaoAplicativo, String nomeEstacao)
        {
            Boolean retorno = false;

            try
            {
                /// Insert na tabela
                var query = this.Session.CreateSQLQuery(@"insert into CONTROLEEXCLUSIVIDADE(OIDTABELA, NOMETABELA, DOCUMENTO, rSessaoAplicativo, rUSUARIO, NOMEESTACAO, DTINICIO) 
                        values(:oidTabela, :nomeTabela, '', :oidSessaoAplicativo, :oidUsuario, :estacao, GETDATE())");
                query.SetInt32("oidSessaoAplicativo", sessaoAplicativo);

                // The user OID comes from the current login's credential data under "OidUsuario".
                query.SetInt32("oidUsuario", UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario"));


                query.SetString("oidTabela", oidTabela);
                query.SetString("estacao", nomeEstacao);
                query.SetString("nomeTabela", nomeTabela);

                query.ExecuteUpdate();
                retorno = true;
            }
            catch (Exception ex)
            {
                var mens = ex.Message;
            }
            return retorno;
        }

        /// <summary>
        /// Every column, including DOCUMENTO and the user, comes from the caller. Exceptions
        /// propagate, so a return of true means the insert ran.
        /// </summary>
        public bool InserirControleExclusividade(String oidTabela, String nomeTabela, string documento, int oidSessaoAplicativo, int oidUsuario, string nomeEstacao)
        {
            /// Insert na tabela
            var query = this.Session.CreateSQLQuery(@"insert into CONTROLEEXCLUSIVIDADE (OIDTABELA, NOMETABELA, DOCUMENTO, rSessaoAplicativo, rUSUARIO, NOMEESTACAO, DTINICIO)
                VALUES (:OIDTABELA, :NOMETABELA, :DOCUMENTO, :rSessaoAplicativo, :rUSUARIO, :NOMEESTACAO, :DTINICIO)");

            query.SetString("OIDTABELA", oidTabela);
            query.SetString("NOMETABELA", nomeTabela);
            query.SetString("DOCUMENTO", documento);
            query.SetInt32("rSessaoAplicativo", oidSessaoAplicativo);
            query.SetInt32("rUSUARIO", oidUsuario);
            query.SetString("NOMEESTACAO", nomeEstacao);
            // DTINICIO takes the value from ObterDataHoraBancoDeDados instead of GETDATE() in the
            // SQL.
            query.SetDateTime("DTINICIO", ObterDataHoraBancoDeDados());

            query.UniqueResult();
            return true;
        }

        /// <summary>
        /// Deletes only the entries matching both OIDTABELA and NOMETABELA; UniqueResult is what
        /// executes the statement.
        /// </summary>
        public bool ExcluirControleExclusividade(String oidTabela, String nomeTabela)
        {
            /// Delete na tabela
            var query = this.Session.CreateSQLQuery("delete from CONTROLEEXCLUSIVIDADE where OIDTABELA = :OIDTABELA and NOMETABELA = :NOMETABELA");
            query.SetString("OIDTABELA", oidTabela);
            query.SetString("NOMETABELA", nomeTabela);

            query.UniqueResult();
            return true;
        }


    }
}
