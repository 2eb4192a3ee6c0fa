/*
 * Declares a lookup of all e-commerce order transactions for an order number.
 */
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Venda;
using GalraRo.Core;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Venda
{
    [ObjectMap("TransacaoPedidoEcommerceRepository")]
    public interface ITransacaoPedidoEcommerceRepository : IRepositoryBase<TransacaoPedidoEcommerce>
    {
        IList<TransacaoPedidoEcommerce> BuscarPorPedido(int numeroPedido);
    }
}
