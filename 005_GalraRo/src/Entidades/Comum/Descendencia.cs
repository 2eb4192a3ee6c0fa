/*
 * Plain ObjectBase record that pairs a CategoriaSuperior with a CategoriaInferior under its own
 * code.
 */
using GalraRo.Core;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum
{
	public class Descendencia : ObjectBase
	{

		#region Atributos

		public virtual int Codigo { get; set; }
		public virtual Categoria CategoriaSuperior { get; set; }
		public virtual Categoria CategoriaInferior { get; set; }
        #endregion

    }
}
