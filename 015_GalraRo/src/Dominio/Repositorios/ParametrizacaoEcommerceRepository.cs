/*
 * Loads e-commerce parameter settings joined to their parameter definitions, filtered by branch
 * OID, internal parameter name and platform. When the filtered query finds nothing, it is rebuilt
 * for rows whose OidFilial is 7, keeping the same name and platform conditions, and that result is
 * returned instead. A null filter goes straight to the OidFilial 7 rows.
 */
using System.Collections.Generic;
using System.Data;
using NHibernate;
using NHibernate.Linq;
using System.Linq.Expressions;
using NHibernate.Criterion;


using GalraRo.Domain.Orcamento.Entities.Comum;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum;

using GalraRo.Spring.Data.NHibernate;

using Spring.Transaction.Interceptor;
using GalraRo.Entidades.Comum;
using GalraRo.Domain.Orcamento.Contracts.Comum;

namespace GalraRo.Dominio.Repositorios
{
    public class ParametrizacaoEcommerceRepository : RepositoryBase<ParametrizacaoEcommerce>, IParametrizacaoEcommerceRepository
    {
        public IList<ParametrizacaoEcommerce> ObterParametrizacoesECommerce(FiltroParametrizacaoEcommerceContract filtro)
        {
            
            ParametrizacaoEcommerce parametrizacaoEcommerceAlias = null;
            ParametroECommerce parametroECommerceAlias = null;

            // The join lets the name filter apply to the related parameter definition.
            var query = Session.QueryOver<ParametrizacaoEcommerce>(() => parametrizacaoEcommerceAlias)
                .JoinAlias(() => parametrizacaoEcommerceAlias.Parametro, () => parametroECommerceAlias);
            
            if (filtro == null)
                return query.Where(x => x.OidFilial == 7).List();

            // Null branch or platform values and a blank name leave those columns unfiltered.
            if (filtro.OidFilial != null)
                query.Where(x => x.OidFilial == filtro.OidFilial);

            if (!string.IsNullOrWhiteSpace(filtro.NomeInternoParametro))
                query.Where(() => parametroECommerceAlias.NomeInternoParametro == filtro.NomeInternoParametro);

            if (filtro.OidPlataforma != null)
                query.Where(x => x.OidPlataforma == filtro.OidPlataforma);

            var totalRegistros = query.RowCount();
            var retorno = query.List();

            // RowCount runs a separate count query. When it is zero the query is rebuilt from
            // scratch, because the first one already carries the branch condition. For example,
            // branch 12 with no rows falls back to branch 7 with the same name and platform.
            if (query.RowCount() == 0)
            {
                query = Session.QueryOver<ParametrizacaoEcommerce>(() => parametrizacaoEcommerceAlias)
                .JoinAlias(() => parametrizacaoEcommerceAlias.Parametro, () => parametroECommerceAlias);
                query.Where(x => x.OidFilial == 7);

                if (!string.IsNullOrWhiteSpace(filtro.NomeInternoParametro))
                    query.Where(() => parametroECommerceAlias.NomeInternoParametro == filtro.NomeInternoParametro);

                if (filtro.OidPlataforma != null)
                    query.Where(x => x.OidPlataforma == filtro.OidPlataforma);
            }

            // Runs either the original filtered query or its branch 7 replacement.
            return query.List();
        }
    }

    
}
