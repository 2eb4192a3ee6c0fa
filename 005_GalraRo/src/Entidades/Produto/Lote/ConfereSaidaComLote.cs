/*
 * Records the check of an outgoing order item against a batch, with its transport load, checked
 * quantity and status. Equality and hashing use only the order item code and the batch code. Two
 * records for the same item and batch are equal whatever their load, quantity or status.
 */
using System.Data.SqlClient;

using GalraRo.Repositorios.Produto.Lote;

using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Fornecedor;
using GalraRo.Entidades.Transporte;
using GalraRo.Spring.Data;


namespace GalraRo.Entidades.Produto.Lote
{
    public class ConfereSaidaComLote : DomainBaseRepository<ConfereSaidaComLote, IConfereSaidaComLoteRepository>
    {
        #region - Propriedades -

        public virtual ItemPedido ItemPedido {get; set;}
        public virtual string LoteProdutoCodigo {get; set;}
        public virtual CargaTransporte CargaTransporte {get; set;}
        public virtual int Carga {get; set;}
        public virtual double QtdConferido { get; set; }
        public virtual string Situacao { get; set; }
        #endregion


        public override bool Equals(object obj)
        {
            var other = obj as ConfereSaidaComLote;

            if (other == null)
            {
                return false;
            }

            // Both objects must have ItemPedido set, because its Codigo is read without a null
            // check.
            return ItemPedido.Codigo == other.ItemPedido.Codigo &&
                   LoteProdutoCodigo == other.LoteProdutoCodigo;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Starts from the runtime type's hash and mixes in each key by multiplying by 397
                // and applying XOR. unchecked lets the product wrap on overflow instead of
                // throwing. LoteProdutoCodigo must be non-null here.
                var hashCode = GetType().GetHashCode();
                hashCode = (hashCode * 397) ^ ItemPedido.Codigo.GetHashCode();
                hashCode = (hashCode * 397) ^ LoteProdutoCodigo.GetHashCode();
                return hashCode;
            }
        }
    }
}
