/*
 * Records the check of an order item without batch control, tied to a branch, order, product and
 * volume number. It holds the checked and damaged quantities and the transport load. Equality and
 * hashing use five keys: branch code, order number, product code, item code and volume number.
 * Quantities, load and status never affect identity.
 */
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Transporte;
using GalraRo.Entidades.Venda;
using GalraRo.Spring.Data;


namespace GalraRo.Entidades.Produto.Lote
{
    public class ConfereSemLote : DomainBaseRepository<ConfereSemLote, IConfereSemLoteRepository>
    {
        #region - Propriedades -

        public virtual FilialOrcamento Filial { get; set; }

        public virtual string FilialCodigo { get; set; }

        public virtual Pedido Pedido { get; set; }

        public virtual Produto Produto { get; set; }

        public virtual ItemPedido ItemPedido { get; set; }

        public virtual int ItemVolume { get; set; }

        public virtual double QtdConferido { get; set; }
        
        public virtual double QtdDanificado { get; set; }

        public virtual CargaTransporte CargaTransporte { get; set; }

        public virtual int Carga { get; set; }
        
        public virtual string Situacao { get; set; }

        #endregion

        public override bool Equals(object obj)
        {
            var other = obj as ConfereSemLote;

            if (other == null)
            {
                return false;
            }

            // Pedido, Produto and ItemPedido must be set on both objects, since their keys are
            // read without null checks. Evaluation stops at the first key that differs.
            return FilialCodigo == other.FilialCodigo &&
                   Pedido.Numero == other.Pedido.Numero &&
                   Produto.Codigo == other.Produto.Codigo &&
                   ItemPedido.Codigo == other.ItemPedido.Codigo &&
                   ItemVolume == other.ItemVolume;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Mixes the same keys as Equals, in the same order, by multiplying by 397 and
                // applying XOR, so equal objects get equal hashes. FilialCodigo must be non-null
                // here.
                var hashCode = GetType().GetHashCode();
                hashCode = (hashCode * 397) ^ FilialCodigo.GetHashCode();
                hashCode = (hashCode * 397) ^ Pedido.Numero.GetHashCode();
                hashCode = (hashCode * 397) ^ Produto.Codigo.GetHashCode();
                hashCode = (hashCode * 397) ^ ItemPedido.Codigo.GetHashCode();
                hashCode = (hashCode * 397) ^ ItemVolume.GetHashCode();
                return hashCode;
            }
        }
    }
}
