/*
 * Declares the repository contract for item-level conference records. It adds to the generic
 * ConferePedidoItem repository a single-record lookup by five keys, and list lookups by note alone
 * or by note and item code.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia
{
    [ObjectMap("ConferePedidoItemRepository")]
    public interface IConferePedidoItemRepository : IRepositoryBase<ConferePedidoItem>
    {
        ConferePedidoItem Obter(int mumeroLista, string codigoItem, int numeroOrdemNota, string codigoProduto, int numeroPedidoCompra);
        IList<ConferePedidoItem> ObterPorNota(int numeroOrdemNota);
        IList<ConferePedidoItem> ObterPorItemNota(int numeroOrdemNota, string codigoItem);
    }
}
