/*
 * Defines the purchase-request repository, adding a call that maps an item code to an int request
 * number.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Compra;

namespace GalraRo.Repositorios.Compra
{
    [ObjectMap("PedidoCompraRepository")]
    public interface IPedidoCompraRepository : IRepositoryBase<PedidoCompra>
    {
        int ObterNumeroPedidoCompraPorItem(int codigoItem);
    }
}
