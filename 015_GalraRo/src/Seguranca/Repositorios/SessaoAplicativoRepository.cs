/*
 * Reads the SessaoAplicativo rows that belong to one usage session with a single QueryOver query,
 * run inside a Spring-managed transaction.
 */
using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;

using Spring.Transaction.Interceptor;
using System.Data;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Seguranca;
using GalraRo.Domain.Orcamento.Entities.Seguranca;

namespace GalraRo.Seguranca.Repositorios
{
    public class SessaoAplicativoRepository : RepositoryBase<SessaoAplicativo>, ISessaoAplicativoRepository
    {
        /// <summary>
        /// Spring wraps the call in a read-only transaction at read-uncommitted isolation, so the
        /// query may see rows that other transactions have not committed.
        /// </summary>
        [Transaction(ReadOnly = true, IsolationLevel = IsolationLevel.ReadUncommitted)]
        public IList<SessaoAplicativo> ObterSessoesAplicativoPorSessaoDeUso(int oidSessaoDeUso)
        {
            SessaoAplicativo sessaoAplicativoAlias = null;
            // A row must match the given OidSessaoDeUso and have Oid above 7.
            return Session.QueryOver(() => sessaoAplicativoAlias)
                .Where(() => sessaoAplicativoAlias.OidSessaoDeUso == oidSessaoDeUso && sessaoAplicativoAlias.Oid> 7)
                .List();
        }
    }
}
