/*
 * Links one user to one grid with a font size, persisted through the repository-backed base type.
 */
using JetBrains.Annotations;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Seguranca
{
	public class UsuarioGrid : DomainBaseRepository<UsuarioGrid, IUsuarioGridRepository>
	{
		public virtual int Id { get; set; }

		public virtual Grid Grid { get; [UsedImplicitly] set; }

		public virtual Usuario Usuario { get; [UsedImplicitly] set; }

		/// <summary>
		/// Being a byte, the font size can only range from 0 to 255.
		/// </summary>
		public virtual byte TamanhoFonte { get; set; }

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
