/*
 * Declares lookups for ConfereSemLote records, either one record by order number and item code or
 * all records for a list number.
 */
using GalraRo.Data;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Core;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Produto.Lote
{
    [ObjectMap("ConfereSemLoteRepository")]
    public interface IConfereSemLoteRepository : IRepositoryBase<ConfereSemLote>
    {
        /// <summary>
        /// Needs both the order number and the item code to identify one record.
        /// </summary>
        ConfereSemLote ObterLotePorPedidoEItemPedido(int pedidoNumero, int itemPedidoCodigo);
        IEnumerable<ConfereSemLote> ObterPorNumeroLista(int numeroLista);
    }
}
