/*
 * Reads UnidadeMedida entities through the repository session in two ways. One returns a full list
 * sorted by Sigla. The other returns a paged list joined to each unit's Item, optionally limited
 * to items updated after a given date.
 */
namespace GalraRo.Dominio.Repositorios
{
    using System.Collections.Generic;
    using System.Linq;
    using NHibernate;
    using NHibernate.Criterion;
    using Spring.Data.NHibernate;
    using GalraRo.Data.Pagging;
    using GalraRo.Comum.Contratos;
    using GalraRo.Entidades.Comum;
    using GalraRo.Repositorios.Comum;
    using System.Linq.Expressions;

    public class UnidadeMedidaRepository : RepositoryBase<UnidadeMedida>, IUnidadeMedidaRepository
    {
        #region Métodos

        public IList<UnidadeMedida> Listar()
        {
            return Session.QueryOver<UnidadeMedida>()
                          .OrderBy(q => q.Sigla)
                          .Asc
                          .List();
        }

        public PageMessage<UnidadeMedida> Listar(FiltrosListarUnidadesContract filtros)
        {
            UnidadeMedida unidadeMedida = null;
            Item item = null;

            // JoinAlias makes an inner join, so units without an Item are left out of the paged
            // list even when no date filter is given.
            var queryOver =
                Session.QueryOver<UnidadeMedida>(() => unidadeMedida)
                       .JoinAlias(() => unidadeMedida.Item, () => item);

            // The comparison is strict, so an item updated exactly at the filter date is not
            // returned.
            if (filtros?.AtualizadoAPartirDe != null)
            {
                queryOver.Where(() => item.AtualizadoEm.Value > filtros.AtualizadoAPartirDe.Value);
            }

            QueryOverBuilderExtensions.Asc(queryOver.OrderBy(() => unidadeMedida.Sigla));

            // An empty page is returned as is, unlike the TipoOperacao paged listing, which
            // throws.
            PageMessage<UnidadeMedida> retorno =
                queryOver.Page<UnidadeMedida>(new PageMessage { ActualPage = filtros.NumeroPagina, PageSize = filtros.TamanhoPagina }, null);


            return retorno;
        }
        #endregion
    }
}
