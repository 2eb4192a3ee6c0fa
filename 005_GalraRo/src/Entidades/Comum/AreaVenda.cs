/*
 * Sales area with a code and a name; it derives from no base type and has no repository of its
 * own.
 */
using GalraRo.Comum;
using GalraRo.Regras.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum
{
    public class AreaVenda
    {
        #region Propriedades

        public virtual int Codigo { get; set; }
        public virtual string Nome { get; set; }

        #endregion Propriedades

    }
}
