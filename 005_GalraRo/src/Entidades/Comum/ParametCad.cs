using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Data;

namespace GalraRo.Entidades.Comum
{
	public class ParametCad : DomainBaseRepository<ParametCad, IParametCadRepository>
	{
        #region Propriedades

        /// <summary>
        /// Ordem da lista que está no cadastro
        /// </summary>
        public virtual int NumOrd { get; set; }

        #endregion Propriedades
    }
}
