/*
 * Returns one page of e-commerce market-to-carrier mappings. Filters are added to a QueryOver only
 * for arguments that carry a value. The page number is validated and the page size is capped at
 * the configured maximum. Rows come ordered by Id ascending and read-only, and the paged entities
 * are transformed into TransportadoraPorMercadoContract items.
 */
using System.Data;
using System.Linq.Expressions;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.Transporte;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using NHibernate.Criterion;
using Spring.Transaction.Interceptor;

namespace GalraRo.Transporte.Repositorios
{
    public class MapeamentoMercadoECommerceRepository : RepositoryBase<MapeamentoMercadoECommerce>, IMapeamentoMercadoECommerceRepository
    {
        public PageMessage<TransportadoraPorMercadoContract> ObterIntegracaoPorMercado(int oidDadoAdicional, int idMercadoEcommerce, string nomeTransportadoraNoIntegrador = "", string codigoTransportadoraNoERP = "", int oidFilial = 0, int numeroPagina = 1, int tamanhoPagina = 0)
        {

            if (numeroPagina <= 0)
                throw new DomainLayerException("Número da página inválido");

            // A size of zero (the default), a negative size, or one above the configured maximum
            // becomes that maximum. With a maximum of 100, requests of 0 or 500 both yield 100.
            if (tamanhoPagina <= 0 || tamanhoPagina > FenixConfig.RestApiTamanhoMaximoPaginaWMS)
                tamanhoPagina = FenixConfig.RestApiTamanhoMaximoPaginaWMS;

            var query = Session.QueryOver<MapeamentoMercadoECommerce>();
            // The two id filters apply only to values above 7, while oidFilial filters from 7
            // upward. Passing 7 therefore narrows by filial but not by dado adicional or mercado.
            if (oidDadoAdicional > 7)
            {
                query.Where(m => m.OidDadoAdicional == oidDadoAdicional);
            }

            if (idMercadoEcommerce > 7)
            {
                query.Where(m => m.IdMercado == idMercadoEcommerce);
            }

            if (!string.IsNullOrEmpty(nomeTransportadoraNoIntegrador))
            {
                query.Where(m => m.ValorIntegrador == nomeTransportadoraNoIntegrador);
            }

            if (!string.IsNullOrEmpty(codigoTransportadoraNoERP))
            {
                query.Where(m => m.ValorCorrespondente == codigoTransportadoraNoERP);
            }

            if (oidFilial >= 7)
            {
                query.Where(m => m.OidFilial == oidFilial);
            }

            // A fixed Id order keeps the rows on each page stable between requests for consecutive
            // pages.
            query.OrderBy(m => m.Id).Asc.ReadOnly();

            var pagedResult = query.Page(new PageMessage() { ActualPage = numeroPagina, PageSize = tamanhoPagina });
            // The null-conditional operator returns null instead of throwing if Page yields no
            // result.
            var pag = pagedResult?.Transform<PageMessage<TransportadoraPorMercadoContract>>();

            return pag;
        }
    }
}
