/*
 * Returns e-commerce parameter definitions: all of them for a null filter, otherwise narrowed by
 * platform OID and internal name, with both conditions required when both are given.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

using NHibernate;
using NHibernate.Linq;

using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;

using Spring.Transaction.Interceptor;
using NHibernate.Criterion;


namespace GalraRo.Dominio.Repositorios
{
    public class ParametroECommerceRepository : RepositoryBase<ParametroECommerce>, IParametroECommerceRepository
    {
        public IList<ParametroECommerce> ObterParametrosECommerce(FiltroParametroECommerce filtro)
        {
            if (filtro == null)
                return LoadAll();

            ParametroECommerce parametroAlias = null;

            var query = Session.QueryOver<ParametroECommerce>(() => parametroAlias);

            // A platform OID of zero or below and a null or empty name leave those columns
            // unfiltered; a filter with neither set yields the same rows as LoadAll.
            if (filtro.OidPlataforma > 0)
                query.Where(() => parametroAlias.OidPlataforma == filtro.OidPlataforma);

            if (!string.IsNullOrEmpty(filtro.NomeInternoParametro))
                query.Where(() => parametroAlias.NomeInternoParametro == filtro.NomeInternoParametro);

            return query.List();
        }
    }
}
