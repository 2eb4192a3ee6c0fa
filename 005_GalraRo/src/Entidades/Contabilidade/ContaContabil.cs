/*
 * Holds an accounting account's Oid, its list of ContaAssociada and its PlanoContas, with no
 * behaviour. ContasAssociadas is never initialised, so it stays null until it is assigned or
 * loaded.
 */
using System;
using System.Collections.Generic;
using GalraRo.Repositorios.Contabilidade;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Contabilidade
{
    public class ContaContabil : DomainBaseRepository<ContaContabil, IContaContabilRepository>
    {
        #region [ Propriedades ]
        public virtual Int32 Oid
        {
            get;
            set;
        }

        public virtual IList<ContaAssociada> ContasAssociadas
        {
            get;
            set;
        }

        public virtual PlanoContas PlanoContas
        {
            get;
            set;
        }
        #endregion
    }
}
