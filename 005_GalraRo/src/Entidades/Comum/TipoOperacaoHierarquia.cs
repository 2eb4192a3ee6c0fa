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
        /// Equality is decided by the Oids of both ends, so both sides must have both ends set.
        /// </summary>
        public override bool Equals(object obj)
        {
            var outro = obj as TipoOperacaoHierarquia;
            if (outro == null) return false;
            return Object.Equals(TipoOperacaoAscendente.Oid, outro.TipoOperacaoAscendente.Oid)
                && Object.Equals(TipoOperacaoDescendente.Oid, outro.TipoOperacaoDescendente.Oid);
        }

        public override int GetHashCode()
        {
            // The hash combines the hashes of the two Oids.
            return unchecked((TipoOperacaoAscendente.Oid.GetHashCode() * 397) ^ TipoOperacaoDescendente.Oid.GetHashCode());
        }

        #endregion
    }
}
