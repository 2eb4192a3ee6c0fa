using System.Linq;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Produto.Repositorios.Estoque
{
	public class InventarioRepository : RepositoryBase<Inventario>, IInventarioRepository
	{
		/// <summary>
		/// Matches on product, branch, batch and reading only. descricaoLocalFisico is not part of
		/// the filter, so two locations with the same reading would make SingleOrDefault throw.
		/// </summary>
		public Inventario Obter(string codigoProduto, string codigoFilial, string loteInterno, string descricaoLocalFisico, decimal leitura)
		{
			Inventario inventarioAlias = null;

			Inventario inventario = Session.QueryOver(() => inventarioAlias)
				.Where(() => inventarioAlias.Produto.Codigo == codigoProduto)
				.And(() => inventarioAlias.CodigoFilial == codigoFilial)
				.And(() => inventarioAlias.LoteInterno == loteInterno)
				.And(() => inventarioAlias.Leitura == leitura)
				.SingleOrDefault();

			return inventario;
		}
	}
}
