/*
 * Extends IRepositoryBase for ItemPedidoEmpenho with a lookup by order item code and an int query
 * keyed by order number.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("ItemPedidoEmpenhoRepository")]
    public interface IItemPedidoEmpenhoRepository : IRepositoryBase<ItemPedidoEmpenho>
    {
        ItemPedidoEmpenho ObterPorItemPedido(int itemPedidoCodigo);

        int ObterOrdemPorPedido(int pedidoNumero);
    }
}
