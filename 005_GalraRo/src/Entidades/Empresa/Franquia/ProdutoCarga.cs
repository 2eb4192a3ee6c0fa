using GalraRo.Core;
using GalraRo.Entidades.Produto;
using System;

namespace GalraRo.Entidades.Empresa.Franquia
{
    /// <summary>
    /// Product inside a franchise load, with its prices and markups.
    /// </summary>
    public class ProdutoCarga : ObjectBase
    {
        #region [ Propriedades ]
        public virtual Carga Carga
        {
            get;
            set;
        }


        public virtual Produto.Produto Produto
        {
            get;
            set;
        }


        public virtual Nullable<Boolean> Excluido
        {
            get;
            set;
        }

        public virtual Nullable<Double> PrecoVenda
        {
            get;
            set;
        }

        public virtual Nullable<Double> PrecoCompra
        {
            get;
            set;
        }

        public virtual Nullable<Double> Markup
        {
            get;
            set;
        }

        public virtual Nullable<Double> PrecoCusto
        {
            get;
            set;
        }

        public virtual Nullable<Double> MarkupConsumidor
        {
            get;
            set;
        }

        #endregion

        #region [ Metodos ]
        /// <summary>
        /// Equality compares the load and product codes, so it depends on both Carga and Produto being set on each
        /// side.
        /// </summary>
        public override bool Equals(object obj)
        {
            var outro = obj as ProdutoCarga;
            if (outro == null)
                return false;
            return Equals(Carga.Codigo, outro.Carga.Codigo) && Equals(Produto.Codigo, outro.Produto.Codigo);
        }

        /// <summary>
        /// Combines the hash codes of the load code and the product code.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return (Carga.Codigo.GetHashCode() * 397) ^ Produto.Codigo.GetHashCode();
            }
        }
        #endregion
    }
}
