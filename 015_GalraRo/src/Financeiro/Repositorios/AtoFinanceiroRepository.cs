/*
 * Lists the financial acts tied to one account. Each AtoFinanceiro is joined to its
 * AcaoFinanceira, and the rows are matched on the action's OidConta. Optional filters narrow the
 * result by act type and drop acts that carry a reversal reference. Results are read-only by
 * default.
 */
using System.Collections.Generic;
using GalraRo.Entidades.Financeiro;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Transform;

namespace GalraRo.Financeiro.Repositorios
{
    public class AtoFinanceiroRepository : RepositoryBase<AtoFinanceiro>, IAtoFinanceiroRepository
    {
        #region IAtoFinanceiroRepository Members

        public IList<AtoFinanceiro> ObterPorContaPagar(int oidContaPagar, int oidTipo = EntidadeBase.OID_MINIMO, bool somenteLeitura = true, bool ignorarEstornados = true)
        {
            AtoFinanceiro atoAlias = null;
            AcaoFinanceira acaoAlias = null;

            var query = Session.QueryOver(() => atoAlias).JoinAlias(() => atoAlias.AcaoFinanceira, () => acaoAlias)
                .Where(() => acaoAlias.OidConta == oidContaPagar);

            if (somenteLeitura)
                query.ReadOnly();

            // A type at or below OID_MINIMO, including the default, means any type. A larger value
            // is cast to TipoDeAtoFinanceiro before it is compared.
            if (oidTipo > EntidadeBase.OID_MINIMO)
                query.Where(() => atoAlias.Tipo == (TipoDeAtoFinanceiro)oidTipo);

            // This filter is on by default, so callers must pass false to see acts whose
            // OidEstorno is set above OID_MINIMO.
            if (ignorarEstornados)
                query.Where(() => atoAlias.OidEstorno <= EntidadeBase.OID_MINIMO);

            return query.List();
        }

        #endregion
    }
}
