using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum
{
	public class Classificacao : DomainBaseRepository<Classificacao, IClassificacaoRepository>
	{
		#region Construtor

		public Classificacao()
		{
		}
		public Classificacao(Item item, Categoria categoria)
		{
			// The new code comes from ControlaOID and is requested under the runtime class name.
			Codigo = DomainBaseRepository<ControlaOID, IControlaOIDRepository>.Repository.ObterNovoOID(GetType().Name);
			Item = item;
			Categoria = categoria;
		}

		#endregion

		#region Propriedades

		public virtual int Codigo { get; set; }

		public virtual Categoria Categoria { get; protected set; }

		public virtual Item Item { get; protected set; }

		#endregion

		#region Métodos

		public override void SaveOrUpdate()
		{
			// A nonzero code is kept, so an object built with the two-argument constructor does
			// not draw a second code; only zero draws one.
			Codigo = Codigo != 0 ? Codigo : DomainBaseRepository<ControlaOID, IControlaOIDRepository>.Repository.ObterNovoOID(GetType().Name);
			base.SaveOrUpdate();
			// Flush is called right after every base save.
			Flush();
		}

		public virtual void DefinirCategoria(int codigoCategoria) {
			// When the current category already has this code, nothing happens; otherwise whatever
			// the repository returns for the code replaces Categoria.
			if (Categoria?.Codigo == codigoCategoria)
				return;

			Categoria = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.Get(codigoCategoria);
		}
		public virtual void DefinirItem(int codigoItem) {
			if (Item?.Codigo == codigoItem)
				return;

			Item = DomainBaseRepository<Item, IItemRepository>.Repository.Get(codigoItem);		
		}

		#endregion
	}
}
