/*
 * Purchase order repository that finds the purchase order number linked to a given sales order
 * item. It walks the link table, joining each link to its sales item, purchase order and product,
 * and projects only the order number.
 */
using System.Linq;
using GalraRo.Entidades.Compra;
using GalraRo.Repositorios.Compra;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Compra.Repositorios
{
    public class PedidoCompraRepository : RepositoryBase<PedidoCompra>,
                                          IPedidoCompraRepository
    {
        public int ObterNumeroPedidoCompraPorItem(int codigoItem)
        {
            GalraRo.Entidades.Venda.ItemPedido itemPedidoAlias = null;
            GalraRo.Entidades.Compra.PedidoCompraRelacionadoPedidoVenda pedidoCompraRelacionadoPedidoVendaAlias = null;
            GalraRo.Entidades.Compra.PedidoCompra pedidoCompraAlias = null;
            GalraRo.Entidades.Produto.Produto produtoAlias = null;
            // Every JoinAlias is an inner join, so a link missing its sales item, purchase order
            // or product is dropped, and only items with Encomenda above zero count.
            // SingleOrDefault<int> returns 0 when nothing matches, and NHibernate throws if more
            // than one link matches.
            return Session.QueryOver(() => pedidoCompraRelacionadoPedidoVendaAlias)
                              .JoinAlias(() => pedidoCompraRelacionadoPedidoVendaAlias.ItemPedido, () => itemPedidoAlias)
                              .JoinAlias(() => pedidoCompraRelacionadoPedidoVendaAlias.Pedido, () => pedidoCompraAlias)
                              .JoinAlias(() => itemPedidoAlias.Produto, () => produtoAlias)
                              .Where(() => itemPedidoAlias.Codigo == codigoItem)
                              .Where(() => itemPedidoAlias.Encomenda > 0)
                              .Select(Projections.Property(() => pedidoCompraRelacionadoPedidoVendaAlias.Pedido.NumeroPedido))
                              .SingleOrDefault<int>();

        }
    }
}
