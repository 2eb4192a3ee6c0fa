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
        /// Equality compares hash codes, so it depends on both Carga and Produto being set on each
        /// side.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.GetHashCode().Equals(obj.GetHashCode());
        }

        /// <summary>
        /// Concatenates the load code and the product code and converts the result to an integer;
        /// for example load 12 and product 345 give 12345.
        /// </summary>
        public override int GetHashCode()
        {
            return String.Format("{0}{1}", Carga.Codigo, Produto.Codigo).ToInt32();
        }
        #endregion
    }
}
