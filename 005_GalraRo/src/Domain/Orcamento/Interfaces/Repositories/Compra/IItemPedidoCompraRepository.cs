/*
 * Declares the repository contract for purchase order items: fetch one by order number and product
 * code, and update only the received quantity of an item by id, reporting success as a bool.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Compra;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra
{
    [ObjectMap("ItemPedidoCompraRepository")]
    public interface IItemPedidoCompraRepository : IRepositoryBase<ItemPedidoCompra>
    {
        ItemPedidoCompra Get(int numeroPedidoCompra, string codigoProduto);
        bool AtualizarCampoQuantidadeRecebida(int idItemPedido, decimal quantidadeRecebida);
    }
}
