/*
 * Validates and lists e-commerce markets. ValidarMercadoExiste confirms that a market id exists
 * and, when the market has a platform, that it belongs to the given platform OID.
 * ObterListaMercadoECommerce takes one of three paths from its filter: every row, a single market
 * fetched by ERP id, or a query narrowed by platform and integrator code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

using NH = NHibernate;
using NHibernate.Linq;
using NHibernate.Criterion;

using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;

using GalraRo.Spring.Data.NHibernate;

using Spring.Transaction.Interceptor;
using GalraRo.Comum;
using GalraRo.Domain.Orcamento.Entities.Comum;

using GalraRo.Core.Exceptions;
using NHibernate.Transform;

using GalraRo.Domain.Orcamento.Contracts.Comum;

namespace GalraRo.Dominio.Repositorios
{
    public class MercadoECommerceRepository : RepositoryBase<MercadoECommerce>, IMercadoECommerceRepository
    {
        #region Métodos ...

        /// <summary>
        /// Returns false without querying for ids of zero or below, and false when no market has
        /// the id. A market linked to another platform throws instead; for example, market 5 on
        /// platform 2 checked against platform 3. A market with no platform passes for any
        /// oidPlataforma.
        /// </summary>
        public bool ValidarMercadoExiste(int idMercado, int oidPlataforma)
        {
            bool retorno = false;

            if (idMercado > 0)
            {
                // ReadOnly loads the entity without change tracking, since it is only inspected
                // here.
                var mercadoECommerce = Session
                    .QueryOver<MercadoECommerce>()
                    .Where(m => m.Id == idMercado)
                    .Take(1)
                    .ReadOnly()
                    .SingleOrDefault<MercadoECommerce>();

                if (mercadoECommerce != null)
                {
                    if(mercadoECommerce.PlataformaECommerce != null && mercadoECommerce.PlataformaECommerce.Oid != oidPlataforma)
                        throw new DomainLayerException(string.Format("IdMercado {0} não está relacionado com a plataforma {1}", idMercado, oidPlataforma));

                    retorno = true;
                }
            }

            return retorno;
        }

        public IList<MercadoECommerce> ObterListaMercadoECommerce(FiltroConfiguracaoPlataformaECommerceContract filtro)
        {
            // A null filter, or one with no integrator code and both numeric fields at zero,
            // returns every market.
            if (filtro == null || (filtro.CodigoMercadoIntegrador == null && filtro.IdMercadoERP == 0 && filtro.OidPlataforma == 0))
                return LoadAll();

            MercadoECommerce mercadoECommerceAlias = null;
            PlataformaECommerce plataformaECommerceAlias = null;

            // An ERP id takes precedence: the platform and integrator code are ignored, and an
            // unknown id raises a plain Exception rather than returning an empty list.
            if (filtro.IdMercadoERP > 0)
            {
                mercadoECommerceAlias = this.Get(filtro.IdMercadoERP);
                if (mercadoECommerceAlias != null)
                {
                    return new List<MercadoECommerce> { mercadoECommerceAlias };
                }
                else
                {
                    throw new Exception($"Mercado ECommerce não encontrado para o IdMercadoERP ({filtro.IdMercadoERP}) informado.");
                }
            }

            var query = Session.QueryOver<MercadoECommerce>(() => mercadoECommerceAlias);
            
            if (filtro.OidPlataforma > 0)
            {
                // JoinAlias uses an inner join, so markets without a platform drop out whenever a
                // platform filter is given.
                query.JoinAlias(() => mercadoECommerceAlias.PlataformaECommerce, () => plataformaECommerceAlias)
                    .Where(() => plataformaECommerceAlias.Oid == filtro.OidPlataforma);
            }

            // This condition is added only when CodigoMercadoIntegrador is given; a null value
            // leaves the column unfiltered.
            if (filtro.CodigoMercadoIntegrador != null)
                query.Where(() => mercadoECommerceAlias.CodigoMercadoIntegrador == filtro.CodigoMercadoIntegrador);

            // The platform and integrator conditions, when both are present, must both hold.
            return query.List();
        }
        #endregion
    }
}
