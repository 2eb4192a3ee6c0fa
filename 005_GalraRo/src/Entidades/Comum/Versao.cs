/*
 * Versao carries the application and DLL version strings, along with the Transforming flag it
 * exposes as an ITransformable.
 */
using GalraRo.Core;

namespace GalraRo.Entidades.Comum
{
    /// <summary>
    /// Entidade Versao.
    /// </summary>
    public class Versao : ITransformable
    {

        #region Construtores

        #endregion

        #region Propriedades

        public string VersaoAplicacao { get; set; }

        public string VersaoDll { get; set; }

        public virtual bool Transforming { get ; set ; }

        #endregion
    }
}
