/*
 * Records how much of one internal batch of a product is reserved for, and sold in, a promotion
 * identified by CodigoPromocao.
 */
using GalraRo.Repositorios.Produto.Lote;
using Newtonsoft.Json;
using GalraRo.Spring.Data;
using GalraRo.Comum;
using GalraRo.Core;

namespace GalraRo.Entidades.Produto.Lote
{
    public class LotePromocao : DomainBaseRepository<LotePromocao, ILotePromocaoRepository>
    {
        public virtual int Codigo { get; set; }
        public virtual int CodigoPromocao { get; set; }
        public virtual string LoteInterno { get; set; }
        public virtual Produto Produto { get; set; }
        public virtual double QuantidadeReservada { get; set; }
        public virtual double QuantidadeVendida { get; set; }
        /// <summary>
        /// Equality and the hash code both use Codigo only.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is LotePromocao outro && this.Codigo == outro.Codigo;
        }

        public override int GetHashCode()
        {
            return this.Codigo;
        }
    }
}
