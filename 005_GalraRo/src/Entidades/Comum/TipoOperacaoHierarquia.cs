using System;
using GalraRo.Core;

namespace GalraRo.Entidades.Comum
{
    /// <summary>
    /// This is one ancestor–descendant pair in the operation-type hierarchy, with Nivel holding the
    /// depth between the two.
    /// </summary>
    public class TipoOperacaoHierarquia
    {
        #region Construtores

        #endregion
        #region Propriedades

        public virtual int Nivel { get; set; }
        public virtual TipoOperacao TipoOperacaoAscendente { get; set; }
        public virtual TipoOperacao TipoOperacaoDescendente { get; set; }

        #endregion
        #region Métodos

        /// <summary>
        /// Equality is decided by hash alone, so both sides must have both ends set.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.GetHashCode().Equals(obj.GetHashCode());
        }

        public override int GetHashCode()
        {
            // The hash joins the two Oids as digits before parsing them. For example, Oids 1 and
            // 23 give "123", and so do Oids 12 and 3.
            return String.Format("{0}{1}", TipoOperacaoAscendente.Oid, TipoOperacaoDescendente.Oid).ToInt32();
        }

        #endregion
    }
}
