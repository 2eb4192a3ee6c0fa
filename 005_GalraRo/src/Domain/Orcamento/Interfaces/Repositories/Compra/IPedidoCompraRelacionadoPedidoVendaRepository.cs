/*
 * Declares the repository contract for links between purchase orders and sales orders, adding a
 * list lookup by note order number.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Compra;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra
{
    [ObjectMap("PedidoCompraRelacionadoPedidoVendaRepository")]
    public interface IPedidoCompraRelacionadoPedidoVendaRepository : IRepositoryBase<PedidoCompraRelacionadoPedidoVenda>
    {
        IList<PedidoCompraRelacionadoPedidoVenda> Obter(int numeroOrdemNota);
    }
}
