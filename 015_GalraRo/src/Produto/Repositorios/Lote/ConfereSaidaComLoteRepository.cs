/*
 * Queries the check records that tie an outgoing order item to its batches, filtering by order
 * item code, internal batch code or the Carga number. The single-result lookup narrows the search
 * to one item and batch pair. The list queries return every matching record, or an empty list when
 * none match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Produto.Repositorios.Lote
{
	public class ConfereSaidaComLoteRepository : RepositoryBase<ConfereSaidaComLote>, IConfereSaidaComLoteRepository
	{
		/// <summary>
		/// Returns null when the item has no record for this batch. NHibernate's SingleOrDefault
		/// throws if more than one record matches.
		/// </summary>
		public ConfereSaidaComLote ObterLotePorItemPedidoELote(Int32 itemPedidoCodigo, String loteInterno)
		{
			ConfereSaidaComLote confereSaidaComLoteAlias = null;

			return Session.QueryOver(() => confereSaidaComLoteAlias)
				.Where(() => confereSaidaComLoteAlias.ItemPedido.Codigo == itemPedidoCodigo)
				.Where(() => confereSaidaComLoteAlias.LoteProdutoCodigo == loteInterno)
				.SingleOrDefault();
		}

		public IEnumerable<ConfereSaidaComLote> ObterLotePorItemPedido(Int32 itemPedidoCodigo)
		{
			ConfereSaidaComLote confereSaidaComLoteAlias = null;

			return Session.QueryOver(() => confereSaidaComLoteAlias)
				.Where(() => confereSaidaComLoteAlias.ItemPedido.Codigo == itemPedidoCodigo)
				.List();
		}

        /// <summary>
        /// numeroLista is compared with the Carga property, so here the list number and the load
        /// number are the same value.
        /// </summary>
        public IEnumerable<ConfereSaidaComLote> ObterPorNumeroLista(Int32 numeroLista)
        {
            ConfereSaidaComLote confereSaidaComLoteAlias = null;

            return Session.QueryOver(() => confereSaidaComLoteAlias)
                .Where(() => confereSaidaComLoteAlias.Carga == numeroLista)
                .List();
        }
    }
}
