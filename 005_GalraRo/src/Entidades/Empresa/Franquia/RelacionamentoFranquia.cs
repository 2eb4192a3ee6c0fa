/*
 * A plain class with no repository base and no behaviour, holding an integer Codigo plus the
 * CodigoMensagem and CodigoNCM strings.
 */
using System;

namespace GalraRo.Entidades.Empresa.Franquia
{
    public class RelacionamentoFranquia
    {
        #region [ Propriedades ]

        public virtual Int32 Codigo
        {
            get;
            set;
        }

        public virtual String CodigoMensagem
        {
            get;
            set;
        }

        public virtual String CodigoNCM
        {
            get;
            set;
        }

        #endregion
    }
}
