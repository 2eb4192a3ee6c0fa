/*
 * Associates a ContaContabil with value-source, item and category identifiers. The class has both
 * OidContaContabil and the ContaContabil reference, and nothing here keeps the integer equal to
 * the referenced account's Oid.
 */
using System;
using GalraRo.Repositorios.Contabilidade;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Contabilidade
{
    public class ContaAssociada : DomainBaseRepository<ContaAssociada, IContaAssociadaRepository>
    {
        #region [ Propriedades ]
        public virtual Int32 Oid
        {
            get;
            set;
        }

        public virtual Int32 OidContaContabil
        {
            get;
            set;
        }

        public virtual Int32 OidFonteDoValor
        {
            get;
            set;
        }

        public virtual Int32 OidItem
        {
            get;
            set;
        }

        public virtual Int32 OidCategoria
        {
            get;
            set;
        }

        /// <summary>
        /// ContaContabil.ContasAssociadas lists objects of this class, while this property points
        /// to one account. Setting one side does not set the other.
        /// </summary>
        public virtual ContaContabil ContaContabil
        {
            get;
            set;
        }
        #endregion
    }
}
