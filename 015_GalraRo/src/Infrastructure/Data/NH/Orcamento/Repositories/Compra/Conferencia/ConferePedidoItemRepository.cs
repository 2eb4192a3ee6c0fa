/*
 * Looks up fulfilment-check items by list, note, product and item code through the inherited
 * NHibernate session. Obter expects at most one match. The two list methods return every item of a
 * note, optionally narrowed to one item code.
 */
using GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia;

using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Compra.Conferencia
{
    public class ConferePedidoItemRepository : RepositoryBase<ConferePedidoItem>, IConferePedidoItemRepository
    {
        /// <summary>
        /// NumeroPedido accepts either 0 or the given purchase order number, so an item stored with
        /// order 0 also matches any order number passed in.
        /// </summary>
        public ConferePedidoItem Obter(int mumeroLista, string codigoItem, int numeroOrdemNota, string codigoProduto, int numeroPedidoCompra)
        {
            var itemPedido = Session.QueryOver<ConferePedidoItem>()
                .Where(x => x.NumeroLista == mumeroLista)
                .Where(x => x.NumeroOrdemNota == numeroOrdemNota)
                .Where(x => x.CodigoProduto == codigoProduto)
                .Where(x => x.NumeroPedido == 0 || x.NumeroPedido == numeroPedidoCompra)
                .Where(x => x.CodigoItem == codigoItem)
                .SingleOrDefault();
            return itemPedido;
        }

        public IList<ConferePedidoItem> ObterPorNota(int numeroOrdemNota)
        {
            var itensPedido = Session.QueryOver<ConferePedidoItem>()
                .Where(x => x.NumeroOrdemNota == numeroOrdemNota)
                .List();
            return itensPedido;
        }

        /// <summary>
        /// Unlike Obter, this ignores list, product and order number, so it can return items from
        /// several lists for the same note.
        /// </summary>
        public IList<ConferePedidoItem> ObterPorItemNota(int numeroOrdemNota, string codigoItem)
        {
            var itensPedido = Session.QueryOver<ConferePedidoItem>()
                .Where(x => x.NumeroOrdemNota == numeroOrdemNota)
                .Where(x => x.CodigoItem == codigoItem)
                .List();
            return itensPedido;
        }

    }
}
