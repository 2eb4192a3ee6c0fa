/*
 * Declares the data-access contract for lot-level conference records, keyed by list number, note
 * order number, product code, purchase order number and lot code. It extends the generic
 * ConferePedidoItemLote repository with two lookups, a list query, an insert and a quantity
 * update.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia
{

    [ObjectMap("ConferePedidoItemLoteRepository")]
    public interface IConferePedidoItemLoteRepository : IRepositoryBase<ConferePedidoItemLote>
    {
        ConferePedidoItemLote Obter(int mumeroLista, int numeroOrdemNota, string codigoProduto, int numeroPedidoCompra, string codigoLote);
        IList<ConferePedidoItemLote> ObterPorNota(int numeroOrdemNota);
        /// <summary>
        /// codigoLote defaults to an empty string when the caller leaves it out.
        /// </summary>
        IList<ConferePedidoItemLote> ObterPorNotaEProduto(int numeroOrdemNota, string codigoProduto, string codigoLote = "");
        /// <summary>
        /// Argument order differs from Obter: the purchase order number comes before the product
        /// code here.
        /// </summary>
        bool Inserir(int numeroLista, int numeroOrdemNota, int numeroPedidoCompra, string codigoProduto, string codigoLote, double quantidade);
        /// <summary>
        /// Takes no purchase order number, unlike Obter and Inserir, so the row is picked by the
        /// other four keys.
        /// </summary>
        bool AtualizarQuantidade(int numeroLista, int numeroOrdemNota, string codigoProduto, string codigoLote, double quantidade);
    }
}
