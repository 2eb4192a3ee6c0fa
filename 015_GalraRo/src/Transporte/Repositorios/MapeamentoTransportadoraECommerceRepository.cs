/*
 * Finds carrier mappings for a platform and an additional-data id, optionally narrowed by
 * integrator name and ERP code. With a positive filial, it fetches that filial's mapping or the
 * one stored with OidFilial 7. It keeps the row with the highest OidFilial and wraps it in a fixed
 * single-page result. Without a filial, it pages through the OidFilial 7 rows using the caller's
 * page settings.
 */
using System.Collections.Generic;
using System.Data;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.Transporte;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Transporte.Contratos;
using NHibernate.Criterion;
using Spring.Transaction.Interceptor;

namespace GalraRo.Transporte.Repositorios
{
    public class MapeamentoTransportadoraECommerceRepository : RepositoryBase<MapeamentoTransportadoraECommerce>, IMapeamentoTransportadoraECommerceRepository
    {
        public PageMessage<MapeamentoTransportadoraECommerce> ObterMapeamentoTransportadoraECommerce(FiltrosMapeamentoTransportadoraECommerceaContract filtro)
        {
            MapeamentoTransportadoraECommerce mapeamentoTransportadoraAlias = null;
            // Set only when a filial is given; it switches the method from paging to returning a
            // single best row.
            bool carregarMapGeral = false;

            var query = Session.QueryOver(() => mapeamentoTransportadoraAlias)
                .Where(() => mapeamentoTransportadoraAlias.OidPlataforma == filtro.OidPlataforma)
                .Where(() => mapeamentoTransportadoraAlias.OidDadoAdicional == filtro.OidDadoAdicional);

            if (!string.IsNullOrEmpty(filtro.NomeTransportadoraNoIntegrador))
            {
                query.Where(() => mapeamentoTransportadoraAlias.NomeTransportadoraNoIntegrador == filtro.NomeTransportadoraNoIntegrador);
            }

            if (!string.IsNullOrEmpty(filtro.CodigoTransportadoraNoERP))
            {
                query.Where(() => mapeamentoTransportadoraAlias.CodigoTransportadoraNoERP == filtro.CodigoTransportadoraNoERP);
            }

            // OidFilial is nullable, so both null and values of zero or less fall to the else
            // branch.
            if (filtro.OidFilial != null && filtro.OidFilial > 0)
            {
                //Carrega tanto o mapeamento da loja quanto o mapeamento generico
                query.Where(() => mapeamentoTransportadoraAlias.OidFilial == filtro.OidFilial || mapeamentoTransportadoraAlias.OidFilial == 7);
                carregarMapGeral = true;
            }
            else
            {
                //Carrega apenas o generico                
                query.Where(() => mapeamentoTransportadoraAlias.OidFilial == 7);
            }

            PageMessage<MapeamentoTransportadoraECommerce> retorno = null;

            if (carregarMapGeral)
            {
                // Descending OidFilial puts the filial's own row first when its id is above 7.
                // Filial 12 with rows for 12 and 7 returns the 12 row, and with only a 7 row
                // returns that one. For a filial below 7, the 7 row wins. Take(1) means
                // SingleOrDefault sees at most one row.
                var mapGeral = query.OrderBy(() => mapeamentoTransportadoraAlias.OidFilial).Desc.Take(1).SingleOrDefault();

                if (mapGeral != null)
                {
                    var mapeamentos = new List<MapeamentoTransportadoraECommerce>()
                    {
                        mapGeral
                    };

                    // These fixed page values ignore filtro.NumeroPagina and filtro.TamanhoPagina.
                    retorno = new PageMessage<MapeamentoTransportadoraECommerce>(1, 10, 1, mapeamentos, 1);
                }

                else
                {
                    // When nothing matches, an empty list is returned rather than a null result.
                    retorno = new PageMessage<MapeamentoTransportadoraECommerce>(1, 10, 0, new List<MapeamentoTransportadoraECommerce>(), 1);
                }
            }

            else
            {
                // Page number and size go to Page unchecked, unlike the market repository, which
                // validates them.
                retorno = query.OrderBy(() => mapeamentoTransportadoraAlias.OidFilial).Desc.Page<MapeamentoTransportadoraECommerce>(new PageMessage
                {
                    ActualPage = filtro.NumeroPagina,
                    PageSize = filtro.TamanhoPagina,
                });
            }

            return retorno;
        }
    }
}
