/*
 * Lists the movements of a financial act and fills an empty movement name from the SEMENTE table
 * of its plan of accounts.
 */
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Contabilidade.Repositorios
{
    using NHibernate;
    using NHibernate.Criterion;
    using GalraRo.Entidades.Contabilidade;
    using GalraRo.Spring.Data.NHibernate;

    using GalraRo.Repositorios.Contabilidade;

    public class MovimentoRepository : RepositoryBase<Movimento>, IMovimentoRepository
    {
        public IList<Movimento> ObterMovimentosPorAtoFinanceiro(int oidAtoFinanceiro, bool somenteLeitura = true)
        {
            Movimento movimentoAlias = null;

            var query = Session.QueryOver(() => movimentoAlias)
                .Where(() => movimentoAlias.OidAtoFinanceiro == oidAtoFinanceiro);

            // Loading read-only by default keeps the session from flushing changes to these
            // entities; pass false to edit them.
            if (somenteLeitura)
                query.ReadOnly();

            return query.List();
        }

        public void AtualizarNomeMovimento(Movimento movimento)
        {
            // Skipped unless the name is exactly empty (null does not match) and both Oid and plan
            // exceed 7.
            if (movimento != null && movimento.Nome == string.Empty && movimento.Oid > 7 && movimento.OidPlanoDeContas > 7)
            {
                var query = Session.CreateSQLQuery("SELECT SEMENTE from SEMENTE where tipo = 'MOVIMENTO' and grupo = :oidPlanoContas");
                query.SetInt64("oidPlanoContas", movimento.OidPlanoDeContas);
                var result = query.List();

                if (result.Count > 0)
                {
                    // For example, plan 12 with a first row of "A1" sets Nome to "A1" and saves;
                    // no row or an empty value changes nothing.
                    var x = result[0].ToString();

                    if (!string.IsNullOrEmpty(x))
                    {
                        movimento.Nome = x;
                        movimento.SaveOrUpdate();
                    }
                }
            }
        }
    }
}
