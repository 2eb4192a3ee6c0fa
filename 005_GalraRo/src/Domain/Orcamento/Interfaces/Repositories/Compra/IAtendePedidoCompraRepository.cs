/*
 * Repository contract for AtendePedidoCompra records, looked up by invoice order number, invoice
 * item, purchase order number and product code.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Compra;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra
{
    [ObjectMap("AtendePedidoCompraRepository")]
    public interface IAtendePedidoCompraRepository:IRepositoryBase<AtendePedidoCompra>
    {
        IList<AtendePedidoCompra> Obter(int numeroOrdemNota, string itemNota, int numeroPedidoCompra, string codigoProduto);
    }
}
