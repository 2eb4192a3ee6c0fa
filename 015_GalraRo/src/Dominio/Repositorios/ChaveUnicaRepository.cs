/*
 * Reserves unique keys built from a prefix description and a numeric identifier in the ChaveUnica
 * table. GerarChaveUnica tries up to 25 consecutive identifiers. For each it checks existence with
 * ChaveRegistrada, inserts through GravarNovaChave in a session and transaction of its own, and
 * confirms the row by reading it back through ChaveUnica.Repository.Obter. It returns the
 * identifier that succeeded. CriarChaveUnica instead saves a ChaveUnica entity through the
 * entity's own persistence and reports success by matching the stored OID on a fresh read.
 */
using System;
using System.Data;
using System.Linq;
using NH = NHibernate;
using NHibernate.Linq;
using NHibernate.Criterion;

using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Domain.Orcamento.Entities.Comum;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum;

using GalraRo.Spring.Data.NHibernate;

using Spring.Transaction;
using Spring.Transaction.Interceptor;
using GalraRo.Comum;

using GalraRo.Core.Exceptions;
using NHibernate.Transform;

using GalraRo.Spring.Data;

namespace GalraRo.Dominio.Repositorios
{
    public class ChaveUnicaRepository : RepositoryBase<ChaveUnica>, IChaveUnicaRepository
    {
        public const int COUNT_MAXIMO_TENTATIVAS = 25;

        public int GerarChaveUnica(ChaveUnicaPrefixo prefixoChave, int identificador)
        {
            // The lock only serializes calls made on this same repository instance.
            lock(this)
            {
                var criouChave = false;
                var mensagemErro = string.Empty;
                // The OID is requested once, keyed by this class's type name, and the same value
                // is passed to every insert attempt in the loop.
                var oidNovaChaveUnica = ControlaOID.Repository.ObterNovoOID(this.GetType().Name);
                for (var i = 1; i <= COUNT_MAXIMO_TENTATIVAS; i++)
                {
                    criouChave = false;
                    // With identificador 10 the candidate is "##", the prefix description, "##10";
                    // after an unsuccessful attempt the next candidate ends in 11.
                    var chaveUnica = $"##{prefixoChave.ToDescriptionString()}##{identificador.ToString()}";

                    // An existing key is skipped without an insert, and the loop moves on to the
                    // next identifier.
                    if (!ChaveRegistrada(chaveUnica))
                    {
                        try
                        {
                            this.GravarNovaChave(chaveUnica, oidNovaChaveUnica);
                            criouChave = true;
                        }
                        catch (Exception ex)
                        {
                            criouChave = false;
                            // An insert failure is not rethrown; only its message is kept, and the
                            // loop continues with the next identifier.
                            mensagemErro = ex.Message;
                        }

                        if (criouChave)
                        {
                            // Only a positive OID read back for the key counts as success; the
                            // break skips the increment below, so the returned value is the one
                            // actually inserted.
                            if (ChaveUnica.Repository.Obter(chaveUnica) > 0)
                            {
                                criouChave = true;
                                break;
                            }
                        }
                    }
                    identificador += 1;
                }

                // After 25 failed attempts the message shows the identifier already advanced by
                // 25, so a start of 10 reports 35.
                if (!criouChave)
                    throw new DomainLayerException($"Não foi possível criar chave única [{prefixoChave.ToString()}-{identificador.ToString()}]");

                return identificador;
            }
        }

        [Transaction(TransactionPropagation.RequiresNew)]
        private void GravarNovaChave(string descricao, int oidNovaChaveUnica)
        {
            using (var sessaoPropria = Session.SessionFactory.OpenSession())
            using (var transacaoPropria = sessaoPropria.BeginTransaction())
            {
                var x = sessaoPropria.CreateSQLQuery("INSERT INTO dbo.ChaveUnica (OID,Descricao) VALUES (:Oid,:Descricao)")
                    .SetInt32("Oid", oidNovaChaveUnica)
                    .SetAnsiString("Descricao", descricao)
                    .ExecuteUpdate();
                transacaoPropria.Commit();
            }
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public int Obter(string descricao)
        {
            return Session.QueryOver<ChaveUnica>()
                .Where(x => x.Chave == descricao)
                .Select(x => x.Oid)
                .Take(1)
                .SingleOrDefault<int>();
        }

        public bool ChaveRegistrada(string chave)
        {
            var count = Session.CreateSQLQuery("select 1 from CHAVEUNICA (NOLOCK) where DESCRICAO = :chave")
                .SetAnsiString("chave", chave)
                .UniqueResult<int>();

            return count > 0;
        }




        /// <summary>
        /// Save errors are caught and only their message is kept, so a failed save by itself leaves
        /// the result false.
        /// </summary>
        public bool CriarChaveUnica(ChaveUnicaPrefixo prefixoChave, int identificador)
        {
            bool retorno = false;
            string erro = string.Empty;

            var chaveUnica = new ChaveUnica();
            chaveUnica.DefinirChave(prefixoChave, identificador.ToString());

            try
            {
                chaveUnica.SaveOrUpdate();
                chaveUnica.Flush();
                retorno = true;
            }
            catch (Exception ex)
            {
                erro = ex.Message;
            }

            // For an Oid above 7, the entity is evicted from the session's cache and the key is
            // read back. A matching stored OID makes the result true even if the save had thrown.
            if (chaveUnica.Oid > 7)
            {
                Session.Evict(chaveUnica);
                if (ChaveUnica.Repository.Obter(chaveUnica.Chave) == chaveUnica.Oid)
                    retorno = true;
            }

            return retorno;
        }
    }
}
