/*
 * Declares the repository contract for sales order installments, adding the highest item number in
 * use and a list of installments for one order.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Venda;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento
{
    [ObjectMap("ParcelaPedidoVendaRepository")]
    public interface IParcelaPedidoVendaRepository : IRepositoryBase<ParcelaPedidoVenda>
    {
        int ObterMaiorItem();

        IList<ParcelaPedidoVenda> BuscarPorPedido(int numeroPedido);
    }
}
