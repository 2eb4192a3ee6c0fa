/*
 * Declares the repository contract for price-simulation order items, adding a list of
 * ItemPedidoSimulacaoPreco for one numeroPedido.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda.SimulacaoPreco;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco
{
    [ObjectMap("ItemPedidoSimulacaoPrecoRepository")]
    public interface IItemPedidoSimulacaoPrecoRepository : IRepositoryBase<ItemPedidoSimulacaoPreco>
    {
        IList<ItemPedidoSimulacaoPreco> ObterListaPeloOrcamento(int numeroPedido);
    }
}
