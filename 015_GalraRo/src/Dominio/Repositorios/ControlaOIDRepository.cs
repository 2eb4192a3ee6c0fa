/*
 * Hands out new OIDs under a lock, in its own Spring transaction. When a class name is given, a
 * list of SQL Server sequences named SEQ_<name> is loaded once into a static field. Classes found
 * in that list get NEXT VALUE from their sequence. Every other call, including one with no name,
 * increments the CONTROLAOID counter and reads it back. Each call writes start and end performance
 * log lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Criterion;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;

using System.Diagnostics;
using GalraRo.Core.Logging;
using GalraRo.Core.Exceptions;
using Spring.Transaction;
using Spring.Transaction.Interceptor;
using GalraRo.Data;

namespace GalraRo.Dominio.Repositorios 
{
	///	<summary>
	/// Repository de ControlaOID
	///	</summary>
    public class ControlaOIDRepository : RepositoryBase<ControlaOID>, IControlaOIDRepository
    {

        /// <summary>
        /// Upper-case sequence names with the "SEQ_" prefix removed, shared by all instances. It
        /// stays null until the first named call loads it, and nothing here resets it.
        /// </summary>
        private static volatile IList<String> listaTabelasUsamSequence;

        /// <summary>
        /// Obtém o próximo número de OID.
        /// </summary>
        /// <param name="nomeClasse">Informe o nome da Classe; Esse parâmetro é obrigatório.</param>
        /// <returns>
        /// Próximo número de OID.
        /// </returns>
        /// <exception cref="DomainLayerException">Quando ocorre uma situação de negócio que impede o repositório de cumprir sua responsabilidade, uma ExceptionDomainLayer será lançada.</exception>
        /// <exception cref="TechnicalLayerException">Quando ocorrem erros de sql ou conexão com a base de dados, uma TechnicalLayerException será lançada.</exception>
        [Transaction(TransactionPropagation.RequiresNew)]
        public int ObterNovoOID(string nomeClasse = null)
        {
            // Times the call for the elapsed seconds in the closing log line.
            System.Diagnostics.Stopwatch relogio = System.Diagnostics.Stopwatch.StartNew();

            LogHelper.Performance<ControlaOIDRepository>("ObterNovoOID - C# - Ficha 402750 - INICIO - nomeClasse=" + nomeClasse, forcar: true);
            // Serializes calls made through this instance, covering both the one-time list load
            // and the OID fetch.
            lock (this)
            {


                // Stays true for a null or empty name, so such calls always use the counter table.
                bool tratarControlaOid = true;
                Int32 VRetorno = 0;

                #region Tratar tabelas que usam SEQUENCE

                if (!string.IsNullOrEmpty(nomeClasse))
                {
                    // Normalized to match the upper-cased list entries: " pedido " becomes
                    // "PEDIDO".
                    nomeClasse = nomeClasse.ToUpper().Trim();


                    if (listaTabelasUsamSequence == null)
                    {
                        try
                        {
                            // Probe query whose result is discarded. If casting this date literal
                            // fails, the failure is reported as a database language configuration
                            // problem.
                            var consultaDataNula = this.Session.CreateSQLQuery("SELECT CAST('2003-12-31' AS datetime)").UniqueResult<object>();
                        }
                        catch
                        {
                            throw new DomainLayerException("Atenção - Configuração da linguagem do bando de dados está errada.<br><br>Entre em contato com o suporte, altere a linguagem default do usuário no SqlServer para \"us_english\"<br><br>Sugestão: Criar usuário no banco de dados específico para ProjetoWeb da Galraro, assim a alteração não atrapalhará outros projetos que usam configuração diferente.");
                        }

                        try
                        {
                            // SUBSTRING from position 5 drops the four-character "SEQ_" prefix:
                            // "SEQ_PEDIDO" yields "PEDIDO".
                            string sql = "SELECT UPPER(SUBSTRING( RTRIM(LTRIM(NAME)), 5, LEN(NAME))) NOME FROM SYS.SEQUENCES (NOLOCK) WHERE NAME LIKE 'SEQ_%'";

                            var query = this.Session.CreateSQLQuery(sql);
                            // Declares the NOME column as a string so List<String> can map it.
                            query.AddScalar("NOME", NHibernateUtil.String);
                            listaTabelasUsamSequence = query.List<String>();
                        }
                        catch
                        {
                            throw;
                        }
                        // If the query returned no list, an empty one is used and every class falls
                        // back to the counter table.
                        if (listaTabelasUsamSequence == null)
                            listaTabelasUsamSequence = new List<String>();
                    }


                    if (listaTabelasUsamSequence != null)
                    {
                        // The sequence path is taken only when the normalized name is in the
                        // loaded list.
                        tratarControlaOid = !listaTabelasUsamSequence.Contains(nomeClasse);
                    }
                }

                #endregion

                if (tratarControlaOid)
                {
                    // Increment and read run as one batch, and UniqueResult returns the value
                    // selected after the UPDATE.
                    var query = Session.CreateSQLQuery("Update CONTROLAOID set ULTIMOOID=ULTIMOOID+1; Select ULTIMOOID from CONTROLAOID");

                    VRetorno = query.UniqueResult<int>();

                }
                else
                {
                    // The sequence name is rebuilt from the same prefix the list query stripped,
                    // so only names found in that list reach this line.
                    var query = Session.CreateSQLQuery("SELECT NEXT VALUE FOR SEQ_" + nomeClasse);
                    long valor = query.UniqueResult<Int64>();

                    try
                    {
                        // Convert.ToInt32 throws OverflowException above 2147483647; that case is
                        // rethrown as DomainLayerException with the value and class name.
                        VRetorno = System.Convert.ToInt32(valor);
                    }
                    catch (Exception ex)
                    {
                        throw new DomainLayerException(string.Format("ObterNovoOID - Não foi possivel converter {0} em int - {1} - {2}", valor, nomeClasse, ex));
                    }

                }

                // Logs the OID, class name, elapsed seconds and which path was taken.
                LogHelper.Performance<ControlaOIDRepository>(string.Format("ObterNovoOID - C# - Ficha 402750 - FIM - OID = {0}  - nomeClasse={1} - TempoGasto = {2} - tratarControlaOid={3}",
                                                                            VRetorno,
                                                                            nomeClasse,
                                                                            relogio.Elapsed.TotalSeconds,
                                                                            tratarControlaOid), forcar: true);

                return VRetorno;
            }
        }

	}



}
