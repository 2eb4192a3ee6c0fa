/*
 * Repository contract for PedidoCompraRelacionadoPedidoVenda entities, mapped to
 * PedidoCompraRelacionadoPedidoVendaRepository. Besides the base operations, Obter returns a list
 * of records for one numeroOrdemNota.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Compra;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia
{
    [ObjectMap("PedidoCompraRelacionadoPedidoVendaRepository")]
    public interface IPedidoCompraRelacionadoPedidoVendaRepository : IRepositoryBase<PedidoCompraRelacionadoPedidoVenda>
    {
        System.Collections.Generic.IList<PedidoCompraRelacionadoPedidoVenda> Obter(int numeroOrdemNota);
    }
}
