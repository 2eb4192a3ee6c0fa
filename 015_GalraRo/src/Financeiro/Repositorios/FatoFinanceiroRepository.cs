/*
 * Lists the financial facts of one payable account. The query joins fact to act, act to action,
 * and action to its ContaPagar, then matches the payable's Oid. The fact's situation and the act's
 * type become extra conditions only when supplied. The query runs in the repository's current
 * session.
 */
using System.Collections.Generic;
using GalraRo.Entidades.Financeiro;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Financeiro.Repositorios
{
    public class FatoFinanceiroRepository : RepositoryBase<FatoFinanceiro>, IFatoFinanceiroRepository
    {
        public IList<FatoFinanceiro> ObterPelaConta(int oidConta, TipoDeAtoFinanceiro? tipoAtoFinanceiro, SituacaoFatoFinanceiro? situacaoFato)
        {
            FatoFinanceiro fatoAlias = null;
            AtoFinanceiro atoAlias = null;
            AcaoFinanceira acaoAlias = null;
            ContaPagar cpAlias = null;
            var query = Session.QueryOver(() => fatoAlias)
                .JoinAlias(() => fatoAlias.AtoFinanceiro, () => atoAlias)
                .JoinAlias(() => atoAlias.AcaoFinanceira, () => acaoAlias)
                .JoinAlias(() => acaoAlias.ContaPagar, () => cpAlias)
                .Where(() => acaoAlias.ContaPagar.Oid == oidConta);

            // A null situation or a null type leaves that condition out. Passing both as null
            // returns every fact for the account.
            if (situacaoFato.HasValue)
                query.Where(() => fatoAlias.Situacao == situacaoFato);

            // The nullable argument is cast to the enum only inside the guarded branch, where it
            // is known to hold a value.
            if (tipoAtoFinanceiro.HasValue)
                query.Where(() => atoAlias.Tipo == (TipoDeAtoFinanceiro)tipoAtoFinanceiro);

            return query.List();
        }
    }
}
