/*
 * Looks up ItemPedidoEmpenho records in two ways: the record tied to one order item, and the next
 * ordinal for a new record on an order, derived from how many rows the order already has.
 */
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;
using System.Linq;

namespace GalraRo.Venda.Repositorios
{
    public class ItemPedidoEmpenhoRepository : RepositoryBase<ItemPedidoEmpenho>, IItemPedidoEmpenhoRepository
    {
        public ItemPedidoEmpenho ObterPorItemPedido(int itemPedidoCodigo)
        {
            ItemPedidoEmpenho itemPedidoEmpenhoAlias = null;

            var query = Session.QueryOver(() => itemPedidoEmpenhoAlias)
                    .Where(() => itemPedidoEmpenhoAlias.ItemPedido.Codigo == itemPedidoCodigo);

            // SingleOrDefault returns null when no row matches, and NHibernate throws when more
            // than one does, so each order item must have at most one record.
            var resultado = query.SingleOrDefault();

            return resultado;
        }

        public int ObterOrdemPorPedido(int pedidoNumero)
        {
            ItemPedidoEmpenho itemPedidoEmpenhoAlias = null;

            var query = Session.QueryOver(() => itemPedidoEmpenhoAlias)
                        .Where(() => itemPedidoEmpenhoAlias.Pedido.Numero == pedidoNumero);

            // Counts the order's existing records and adds one: 3 rows give 4, and no rows give 1.
            var qtd = query.RowCount();

            return qtd + 1;
        }
    }
}
