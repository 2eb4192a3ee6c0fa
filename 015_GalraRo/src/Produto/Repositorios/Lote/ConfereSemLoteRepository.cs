/*
 * Queries the check records kept for order items without batch control. It returns either one
 * record for an order number and item code pair, or all records that share a Carga number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Produto.Repositorios.Lote
{
	public class ConfereSemLoteRepository : RepositoryBase<ConfereSemLote>, IConfereSemLoteRepository
    {
		public ConfereSemLote ObterLotePorPedidoEItemPedido(Int32 pedidoNumero, Int32 itemPedidoCodigo)
		{
			ConfereSemLote confereSemLoteAlias = null;

			// The two Where calls are combined with AND. No match gives null, and more than one
			// match makes SingleOrDefault throw.
			return Session.QueryOver(() => confereSemLoteAlias)
				.Where(() => confereSemLoteAlias.Pedido.Numero == pedidoNumero)
				.Where(() => confereSemLoteAlias.ItemPedido.Codigo == itemPedidoCodigo)
				.SingleOrDefault();
		}

        public IEnumerable<ConfereSemLote> ObterPorNumeroLista(int numeroLista)
        {
            ConfereSemLote confereSemLoteAlias = null;

            // numeroLista is compared with Carga, and an empty list comes back when no record has
            // that value.
            return Session.QueryOver(() => confereSemLoteAlias)
                .Where(() => confereSemLoteAlias.Carga == numeroLista)
                .List();
        }
	}
}
