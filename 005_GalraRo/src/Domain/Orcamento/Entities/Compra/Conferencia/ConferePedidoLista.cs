/*
 * Persistent checking-list entry for one product against one order and one note. It holds the
 * checked item rows in Itens, the lot rows in Lotes, and references to the Produto, PedidoCompra
 * and NotaFiscalEntrada entities. Its identity is the composite of CodigoProduto, NumeroLista,
 * NumeroPedido and NumeroOrdemNota. These are the same four fields that ConferePedidoItemLote uses
 * for its own equality.
 */
using System.Collections.Generic;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia;
using GalraRo.Entidades.Compra;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Compra.Conferencia
{
    public class ConferePedidoLista : DomainBaseRepository<ConferePedidoLista, IConferePedidoListaRepository>
    {
        public virtual string CodigoProduto { get; set; }

        public virtual int NumeroLista { get; set; }

        public virtual int NumeroPedido { get; set; }

        public virtual int NumeroOrdemNota { get; set; }

        /// <summary>
        /// Child collections are not part of identity, so adding or removing items leaves Equals
        /// and GetHashCode unchanged.
        /// </summary>
        public virtual IList<ConferePedidoItem> Itens { get; set; }
        public virtual IList<ConferePedidoItemLote> Lotes { get; set; }

        public virtual GalraRo.Entidades.Produto.Produto Produto { get; set; }
        public virtual PedidoCompra PedidoCompra { get; set; }
        public virtual NotaFiscalEntrada NotaFiscalEntrada { get; set; }

        /// <summary>
        /// Equal when all four key fields match; Itens, Lotes and the referenced entities are
        /// ignored. A null argument or any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var conferePedidoLista = obj as ConferePedidoLista;
            if (conferePedidoLista == null) return false;

            if (this.CodigoProduto == conferePedidoLista.CodigoProduto && this.NumeroLista == conferePedidoLista.NumeroLista && this.NumeroPedido == conferePedidoLista.NumeroPedido && this.NumeroOrdemNota == conferePedidoLista.NumeroOrdemNota)
                return true;

            return false;
        }

        /// <summary>
        /// Combines the four Equals fields in order with the multiply-by-397-then-XOR step, which
        /// keeps equal entries on equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = GetType().GetHashCode();
            hash = (hash * 397) ^ CodigoProduto.GetHashCode();
            hash = (hash * 397) ^ NumeroLista.GetHashCode();
            hash = (hash * 397) ^ NumeroPedido.GetHashCode();
            hash = (hash * 397) ^ NumeroOrdemNota.GetHashCode();

            return hash;
        }
    }
}
