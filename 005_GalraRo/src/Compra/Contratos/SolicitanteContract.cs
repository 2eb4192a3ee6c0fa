using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Compra.Contratos
{
    public class SolicitanteContract : ITransformable
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
        /// <summary>
        /// Transformando busca um novo valor
        /// </summary>
        public virtual bool Transforming { get; set; }
    }
}
