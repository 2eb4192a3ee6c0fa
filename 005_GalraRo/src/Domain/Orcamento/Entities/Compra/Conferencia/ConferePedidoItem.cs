/*
 * Persistent line of a checking list that records a counted quantity for one product item against
 * an order and a note within a list. Identity is the composite of CodigoProduto, NumeroLista,
 * NumeroPedido, NumeroOrdemNota and CodigoItem, and Equals and GetHashCode both use it.
 * QuantidadeConferida and OidItemVolume are plain data that take no part in identity.
 * ConferePedidoLista holds these rows in its Itens list.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Compra.Conferencia
{
    public class ConferePedidoItem : DomainBaseRepository<ConferePedidoItem, IConferePedidoItemRepository>
    {
        #region Propriedades

        public virtual string CodigoProduto { get; set; }

        public virtual int NumeroLista { get; set; }

        public virtual int NumeroPedido { get; set; }

        public virtual int NumeroOrdemNota { get; set; }

        public virtual string CodigoItem { get; set; }
        
        public virtual double? QuantidadeConferida { get; set; }
        public virtual int OidItemVolume { get; set; }

        #endregion

        #region Métodos Síncronos

        /// <summary>
        /// Returns true only when all five key fields match, with the strings compared ordinally by
        /// ==. A null argument or any other type gives false, and changing QuantidadeConferida
        /// never changes the result.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var conferePedidoItem = obj as ConferePedidoItem;
            if (conferePedidoItem == null) return false;

            if (this.CodigoProduto == conferePedidoItem.CodigoProduto &&
                this.NumeroLista == conferePedidoItem.NumeroLista &&
                this.NumeroPedido == conferePedidoItem.NumeroPedido &&
                this.NumeroOrdemNota == conferePedidoItem.NumeroOrdemNota &&
                this.CodigoItem == conferePedidoItem.CodigoItem)
                return true;

            return false;
        }

        /// <summary>
        /// Mixes the five Equals fields in the same order, multiplying by 397 before each XOR. For
        /// example, a running value of 1 combined with NumeroLista 5 becomes 1*397 ^ 5 = 392. Key
        /// fields must not change while the object sits in a hash-based collection, or it can no
        /// longer be found there.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = GetType().GetHashCode();
            hash = (hash * 397) ^ CodigoProduto.GetHashCode();
            hash = (hash * 397) ^ NumeroLista.GetHashCode();
            hash = (hash * 397) ^ NumeroPedido.GetHashCode();
            hash = (hash * 397) ^ NumeroOrdemNota.GetHashCode();
            hash = (hash * 397) ^ CodigoItem.GetHashCode();

            return hash;
        }
        #endregion

        #region Métodos Assíncronos
        #endregion

        #region Métodos Privados
        #endregion
    }
}
