/*
 * Pages through integration log entries that carry a protocol whose status is still PENDENTE. The
 * entries can be narrowed by platform and by object.
 */
using System.Data;
using NH = NHibernate;
using NHibernate.Linq;
using NHibernate.Criterion;


using GalraRo.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using Spring.Transaction.Interceptor;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Domain.Orcamento.Contracts.Integracao;

namespace GalraRo.Dominio.Repositorios
{
	public class MuLogIntegracaoSiteRepository : RepositoryBase<MuLogIntegracaoSite>, IMuLogIntegracaoSiteRepository
	{
		public PageMessage<MuLogIntegracaoSite> ObterLogsIntegracaoComProtocoloPendente(FiltroMuLogIntegracaoSiteContract filtros)
		{
			MuLogIntegracaoSite logAlias = null;
			// The status is compared as text, using the enum member's name.
			var query = Session.QueryOver<MuLogIntegracaoSite>(() => logAlias)
				.Where(() => logAlias.Protocolo != "")
				.Where(() => logAlias.StatusProtocolo == StatusProtocoloIntegracaoECommerce.PENDENTE.ToString());

			// A platform OID of zero or below and a null or empty Objeto leave those columns
			// unfiltered.
			if (filtros.OidPlataforma > 0)
				query.Where(() => logAlias.OidPlataforma == filtros.OidPlataforma);

			if (!string.IsNullOrEmpty(filtros.Objeto))
				query.Where(() => logAlias.Objeto == filtros.Objeto);

			// Ordering by Id keeps page boundaries stable between calls; page number and size come
			// straight from the filter.
			var result = query.OrderBy(() => logAlias.Id).Asc
				.Page<MuLogIntegracaoSite>(new PageMessage()
				{
					ActualPage = filtros.NumeroPagina,
					PageSize = filtros.TamanhoPagina
				});

			return result;
		}
	}
}
