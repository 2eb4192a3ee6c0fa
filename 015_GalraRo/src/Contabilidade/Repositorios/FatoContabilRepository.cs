/*
 * Finds the account reached from an origin: one read-only FatoContabil with that origin whose
 * ContaContabil has a ContaAssociada row for the given item, returning that account or null.
 */
using System.Linq;

namespace GalraRo.Contabilidade.Repositorios
{
    using NHibernate;

    using NHibernate.Criterion;
    using NHibernate.SqlCommand;

    using GalraRo.Entidades.Contabilidade;
    using GalraRo.Spring.Data.NHibernate;

    using GalraRo.Repositorios.Contabilidade;

    public class FatoContabilRepository : RepositoryBase<FatoContabil>, IFatoContabilRepository
    {
        public ContaContabil ObterContaContabilApartirDaOrigem(int oidOrigem, int oidFonecedor)
        {
            FatoContabil fatoAlias = null;
            ContaContabil contaContabilAlias = null;

            // This is a correlated EXISTS subquery, because contaContabilAlias is bound by the
            // outer JoinAlias. For example, oidOrigem 100 and oidFonecedor 50 keep facts with
            // RORIGEM 100 whose account has an association row with RITEM 50.
            var comandoContaAssociada = QueryOver.Of<ContaAssociada>().Where(a => a.OidContaContabil == contaContabilAlias.Oid && a.OidItem == oidFonecedor)
                .Where(a => a.Oid > 7 && a.OidContaContabil > 7 && a.OidItem > 7).Select(a => 1);

            // Take(1) keeps SingleOrDefault from throwing when several facts match.
            var fatoContabil = Session.QueryOver(() => fatoAlias)
                .JoinAlias(() => fatoAlias.ContaContabil, () => contaContabilAlias)
                .Where(() => fatoAlias.OidOrigem == oidOrigem)
                .Where(() => fatoAlias.OidOrigem > 7 && fatoAlias.OidContaContabil > 7)
                .Where(() => fatoAlias.OidContaContabil > 7)
                .WithSubquery.WhereExists(comandoContaAssociada)
                .Take(1)
                .ReadOnly()
                .SingleOrDefault();

            return fatoContabil != null ? fatoContabil.ContaContabil : null;
        }
    }
}
