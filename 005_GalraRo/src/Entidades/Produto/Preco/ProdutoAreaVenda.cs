/*
 * Stores a product's prices for one sales area: minimum price, sale price and the time of the last
 * adjustment. A record is identified by its product's code plus its own Codigo, and each save sets
 * the adjustment time again.
 */
using GalraRo.Core;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Produto;
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Entidades.Produto.Preco
{
    public class ProdutoAreaVenda : DomainBaseRepository<ProdutoAreaVenda, IProdutoAreaVendaRepository>
    {

        #region Propriedades

        public virtual AreaVenda AreaVenda { get; set; }

        public virtual int Codigo { get; set; }

        public virtual string Descricao { get; set; }

        public virtual Double PrecoMinimo { get; set; }

        public virtual Double PrecoVenda { get; set; }

        public virtual GalraRo.Entidades.Produto.Produto Produto { get; set; }

        public virtual System.Nullable<System.DateTime> DataUltimoReajuste { get; set; }

        #endregion Propriedades

        /// <summary>
        /// Both objects need Produto set, since its Codigo is read; prices and other fields are
        /// ignored, so records differing only in price compare equal.
        /// </summary>
        public override Boolean Equals(Object obj) => obj is ProdutoAreaVenda outro && Equals(Produto.Codigo, outro.Produto.Codigo) && Codigo == outro.Codigo;

        /// <summary>
        /// Combines the product code and this code into a hash value.
        /// </summary>
        public override Int32 GetHashCode() => unchecked((Produto.Codigo.GetHashCode() * 397) ^ Codigo);

        public override void SaveOrUpdate()
        {
            // Set before the base save so the new time is stored in that same save, then flushed
            // at once.
            DataUltimoReajuste = DateTime.Now;
            base.SaveOrUpdate();
            this.Flush();
        }
    }
}
