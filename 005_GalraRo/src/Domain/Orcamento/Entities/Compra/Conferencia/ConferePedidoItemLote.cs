/*
 * Persistent record of a quantity checked for one lot of a product within a checking list, tied to
 * an order and a note. Equality and hashing use NumeroLista, CodigoProduto, NumeroPedido and
 * NumeroOrdemNota, and Lote is not among them. ConferePedidoLista holds these rows in its Lotes
 * list.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Compra.Conferencia
{
    public class ConferePedidoItemLote : DomainBaseRepository<ConferePedidoItemLote, IConferePedidoItemLoteRepository>
    {
        public virtual int NumeroLista { get; set; }

        public virtual string CodigoProduto { get; set; }

        public virtual string Lote { get; set; }

        public virtual double? QuantidadeConferida { get; set; }

        public virtual int NumeroPedido { get; set; }

        public virtual int NumeroOrdemNota { get; set; }

        /// <summary>
        /// Two lot rows for the same list, product, order and note compare equal even when their
        /// Lote or QuantidadeConferida values differ, so a set keeps only one of them.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var conferePedidoItemLote = obj as ConferePedidoItemLote;
            if (conferePedidoItemLote == null) return false;

            if (this.NumeroLista == conferePedidoItemLote.NumeroLista &&
                this.CodigoProduto == conferePedidoItemLote.CodigoProduto &&
                this.NumeroPedido == conferePedidoItemLote.NumeroPedido &&
                this.NumeroOrdemNota == conferePedidoItemLote.NumeroOrdemNota)
                
                return true;

            return false;
        }

        /// <summary>
        /// Hashes the four Equals fields in the same order, multiplying by 397 before each XOR, so
        /// objects that are equal also hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = GetType().GetHashCode();
            hash = (hash * 397) ^ NumeroLista.GetHashCode();
            hash = (hash * 397) ^ CodigoProduto.GetHashCode();
            hash = (hash * 397) ^ NumeroPedido.GetHashCode();
            hash = (hash * 397) ^ NumeroOrdemNota.GetHashCode();

            return hash;
        }
    }
}
