/*
 * Repository for ControleIntegracao rows, the records that tie an integration and operation to a
 * primary key and a related key. One method finds a single record by its full composite key. The
 * other lists records of one integration for a set of primary keys in a read-uncommitted,
 * read-only transaction.
 */
using System.Collections.Generic;
using System.Data;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data.NHibernate;
using Spring.Transaction.Interceptor;

namespace GalraRo.Integracao.Repositorios {

	public class ControleIntegracaoRepository : RepositoryBase<ControleIntegracao>, IControleIntegracaoRepository {

        public ControleIntegracao ObterPelaChave(ControleIntegracaoContract controleIntegracaoContract)
        {
            // Alias that lets the lambdas below refer to the queried entity.
            ControleIntegracao controleIntegracao = null;

            return Session.QueryOver<ControleIntegracao>(() => controleIntegracao).Where(() =>
                controleIntegracao.OidIntegracao == controleIntegracaoContract.OidIntegracao
                && controleIntegracao.OidOperacao == controleIntegracaoContract.OidOperacao
                && controleIntegracao.ChavePrimaria == controleIntegracaoContract.ChavePrimaria
                && controleIntegracao.ChavePrimariaRelacionada == controleIntegracaoContract.ChavePrimariaRelacionada)
                .Take(1)
                .SingleOrDefault();
        }

        /// <summary>
        /// Read-uncommitted can return rows other transactions have not yet committed.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<ControleIntegracao> ObterListaPorChavePrimaria(int oidIntegracao, string[] chavesPrimarias, bool somenteLeitura = true)
        {
            ControleIntegracao controleIntegracao = null;

            var query = Session.QueryOver<ControleIntegracao>(() => controleIntegracao)
                .Where(() => controleIntegracao.OidIntegracao == oidIntegracao)
                .WhereRestrictionOn(() => controleIntegracao.ChavePrimaria).IsIn(chavesPrimarias);

            // ReadOnly stops NHibernate from dirty-checking the loaded entities, so changes to
            // them are not flushed; pass false to get tracked entities.
            if (somenteLeitura)
                query.ReadOnly();

            return query.List();
        }
    }
}
