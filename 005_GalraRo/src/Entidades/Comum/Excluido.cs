/*
 * Stored record of three integers: its own code, an application code and a user code.
 */
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Util;

namespace GalraRo.Entidades.Comum
{
	public class Excluido : DomainBaseRepository<Excluido, IExcluidoRepository>
	{
		#region Atributos

		public virtual int Codigo { get; set; }
		public virtual int CodigoAplicativo { get; set; }
		public virtual int CodigoUsuario { get; set; }

        #endregion
    }
}
