/*
 * Reads and updates data through the NHibernate session supplied by RepositoryBase. It mixes
 * QueryOver lookups of Item by item code or oid with raw SQL against ITEM, PESSOA_R and
 * CONTAAPAGAR. Each method stands alone; the only thing the methods share is the session.
 */
using System;
using System.Linq;
using Spring.Transaction.Interceptor;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using NHibernate.Transform;
using Newtonsoft.Json;
using System.Data;
using GalraRo.Comum;
using NHibernate;
using System.Linq.Expressions;

namespace GalraRo.Dominio.Repositorios
{
    public class ItemRepository : GalraRo.Spring.Data.NHibernate.RepositoryBase<Item>, IItemRepository
    {
        public Item ObterPorCodigoItem(string codigoItem)
        {
            // Take(1) keeps SingleOrDefault from failing when several items share the code; with
            // no match the result is null.
            return Session.QueryOver<Item>().Where(q => q.CodigoItem == codigoItem).Take(1).SingleOrDefault();

        }

        public string ObterNome(int oidItem)
        {
            // The read-only, cacheable projection skips oids of 0 or below and the oid 7, so
            // asking for those yields null.
            string nome = Session.QueryOver<Item>()
                .Where(x => x.Codigo > 0 &&
                    x.Codigo != 7 &&
                    x.Codigo == oidItem)
                .Select(x => x.Nome)
                .ReadOnly()
                .Cacheable()
                .SingleOrDefault<string>();

            // Trailing spaces are trimmed, so a stored "ABC   " returns "ABC"; a missing item
            // stays null instead of throwing.
            return nome == null ? null : nome.TrimEnd();
        }
        public string ObterCodigo(int oidItem)
        {
            string codigo = Session.QueryOver<Item>()
                .Where(x => x.Codigo > 0 &&
                    x.Codigo != 7 &&
                    x.Codigo == oidItem)
                .Select(x => x.CodigoItem)
                .ReadOnly()
                .Cacheable()
                .SingleOrDefault<string>();

            return codigo == null ? null : codigo.TrimEnd();
        }

        public void AtualizarAtualizadoEm(int oidAtualizar)
        {
            // Only rows with OID above 100000 are stamped with the database clock; a smaller oid
            // matches nothing and updates no row without raising an error.
            Session.CreateSQLQuery("UPDATE ITEM SET ATUALIZADOEM = GETDATE() WHERE OID > 100000 AND OID = :oidAtualizar").SetInt32("oidAtualizar", oidAtualizar).ExecuteUpdate();
        }

        public string ObterPessoaJaCadastradaPeloIdentificador(string identificador)
        {
            // Returns the NOME of at most one PESSOA_R row with that identifier and OID above 7,
            // or null when none matches.
            var nome = Session.CreateSQLQuery(@"SELECT TOP 1 P.NOME FROM PESSOA_R P (NOLOCK) WHERE OID > 7 AND P.Identificador = :identificador").SetString("identificador", identificador).UniqueResult<string>();
            return nome;
        }

        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted)]
        public bool AjustarSituacaoPrevisaoContaPagar(int oidDocDeOrigem)
        {
            // For the given origin document, a negative SITUACAOPREVISAO becomes its absolute
            // value, e.g. -2 becomes 2; rows already zero or positive are left as they are.
            var query = Session.CreateSQLQuery(@"UPDATE CONTAAPAGAR SET SITUACAOPREVISAO = ABS(SITUACAOPREVISAO) WHERE OID > 7 AND SITUACAOPREVISAO < 0 AND RDOCDEORIGEM > 7 AND RDOCDEORIGEM = :oidDocDeOrigem").SetInt32("oidDocDeOrigem", oidDocDeOrigem);
            query.ExecuteUpdate();

            // The result is true whether or not any row changed.
            return true;
        }

        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted)]
        public string ObterBancoDeDados()
        {
            // Returns the server name and database name joined by " - ", read from the current
            // connection.
            var banco = Session.CreateSQLQuery(@"select @@SERVERNAME+ ' - '+DB_NAME()").UniqueResult<string>();
            return banco;
        }
    }
}
