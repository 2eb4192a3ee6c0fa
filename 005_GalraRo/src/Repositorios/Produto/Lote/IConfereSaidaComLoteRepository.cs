/*
 * Declares lookups for ConfereSaidaComLote records by order item, by order item and internal lot,
 * and by list number.
 */
using GalraRo.Data;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Core;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Produto.Lote
{
    [ObjectMap("ConfereSaidaComLoteRepository")]
    public interface IConfereSaidaComLoteRepository : IRepositoryBase<ConfereSaidaComLote>
    {
        /// <summary>
        /// With the lot code a single record comes back, while ObterLotePorItemPedido returns every
        /// record for the item.
        /// </summary>
        ConfereSaidaComLote ObterLotePorItemPedidoELote(int itemPedidoCodigo, string loteInterno);
       IEnumerable<ConfereSaidaComLote> ObterLotePorItemPedido(int itemPedidoCodigo);
        IEnumerable<ConfereSaidaComLote> ObterPorNumeroLista(int numeroLista);
    }
}
