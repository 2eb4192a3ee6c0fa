/*
 * Declares a lookup that returns the ReservaLoteProduto lot reservations tied to one order item.
 */
using GalraRo.Data;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Core;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Produto.Lote
{
    [ObjectMap("ReservaLoteProdutoRepository")]
    public interface IReservaLoteProdutoRepository : IRepositoryBase<ReservaLoteProduto>
    {
        IEnumerable<ReservaLoteProduto> ObterReservaLotePorItemPedido(int itemPedidoCodigo);
    }
}
