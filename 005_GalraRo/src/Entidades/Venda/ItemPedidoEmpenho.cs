/*
 * Links an order to one of its items and holds invoice-specific values for it (unit, quantity,
 * unit price, technical text, DANFE order). Two instances are equal when they share the order
 * number and item code, whatever their references.
 */
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda
{
    public class ItemPedidoEmpenho : DomainBaseRepository<ItemPedidoEmpenho, IItemPedidoEmpenhoRepository>
    {
        #region Propriedades

        public virtual Pedido Pedido { get; set; }
        public virtual ItemPedido ItemPedido { get; set; }
        public virtual string TextoTecnico { get; set; }

        /// <summary>
        /// Ordem na geração de DANFE.
        /// </summary>
        public virtual int? Ordem { get; set; }
        public virtual string UnidadeNotaFiscal { get; set; }
        public virtual double? QuantidadeNotaFiscal { get; set; }
        public virtual double? PrecoUnidadeNotaFiscal { get; set; }
        public virtual double? CotacaoPerdida { get; set; }

        #endregion Propriedades

        #region Sobrescrita/Implementação de métodos
        public override bool Equals(object obj)
        {
            var other = obj as ItemPedidoEmpenho;
            // A null or differently typed other gives false, because other?. makes the first
            // comparison false and && skips the second. Pedido and ItemPedido must be set on this
            // instance.
            return Pedido.Numero == other?.Pedido.Numero && ItemPedido.Codigo == other.ItemPedido.Codigo;
        }

        public override int GetHashCode()
        {
            var hash = GetType().GetHashCode();
            unchecked
            {
                // Mixes the type hash with both key values using the 397 multiplier, so equal
                // objects hash alike; unchecked lets overflow wrap instead of throwing.
                hash = (hash * 397) ^ Pedido.Numero.GetHashCode();
                hash = (hash * 397) ^ ItemPedido.Codigo.GetHashCode();
            }

            return hash;
        }
        #endregion Sobrescrita/Implementação de métodos
    }
}
