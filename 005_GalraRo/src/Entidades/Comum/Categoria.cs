/*
 * Data holder for a category: its code, an owning Item, display and internal names, lists of
 * Descendencia and Classificacao records, and integer OidSuper and Cid values.
 */
using System.Collections.Generic;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Util;

namespace GalraRo.Entidades.Comum
{
	public class Categoria : DomainBaseRepository<Categoria, ICategoriaRepository>
	{
		#region Atributos

		public virtual int Codigo { get; set; }
		public virtual Item Item { get; set; }
		public virtual string Nome { get; set; }
        public virtual string NomeInterno { get; set; }
		/// <summary>
		/// Each Descendencia pairs a CategoriaSuperior with a CategoriaInferior, so these entries
		/// link categories to one another.
		/// </summary>
		public virtual IList<Descendencia> Descendencias { get; set; }
		public virtual IList<Classificacao> Classificacao { get; set; }
		public virtual int OidSuper { get; set; }
		public virtual int Cid { get; set; }
		#endregion
	}
}
