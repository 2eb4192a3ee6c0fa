/*
 * Tells whether accounting facts of the sale with a given code post to an account whose plan of
 * accounts is not valid today, joining fact, account and plan.
 */
using System;
using System.Linq;

namespace GalraRo.Contabilidade.Repositorios
{
    using GalraRo.Core;
    using GalraRo.Entidades.Contabilidade;
    using GalraRo.Spring.Data.NHibernate;

    using GalraRo.Repositorios.Contabilidade;

    using NHibernate;
    using NHibernate.Criterion;

    public class PlanoContasRepository : RepositoryBase<PlanoContas>, IPlanoContasRepository
    {
        public bool ExistePlanoDeContasForaPeriodoContabil(int codigoDocumentoOrigem)
        {
            PlanoContas planoContasAlias = null;
            ContaContabil contaContabilAlias = null;
            FatoContabil fatoContabilAlias = null;
            return Session.QueryOver(() => fatoContabilAlias)
                .JoinAlias(() => fatoContabilAlias.ContaContabil, () => contaContabilAlias)
                .JoinAlias(() => contaContabilAlias.PlanoContas, () => planoContasAlias)
                .Where(() => planoContasAlias.Oid > 7)
                .Where(Restrictions.Or(Restrictions.Where(() => planoContasAlias.PeriodoInicial > DateTimeExtensions.GetWithoutTime(DateTime.Now)),
                                       Restrictions.Where(() => planoContasAlias.PeriodoFinal < DateTimeExtensions.GetWithoutTime(DateTime.Now))))
                .Where(() => fatoContabilAlias.Venda.Codigo == codigoDocumentoOrigem)
                .Select(Projections.Property(() => planoContasAlias.Oid))
                .Take(1)
                .ReadOnly()
                .SingleOrDefault<int>() > 0;
        }
    }
}
