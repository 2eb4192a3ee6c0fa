/*
 * Provides one lookup for inventory records through an NHibernate QueryOver query, with all five
 * conditions joined by AND and null returned when no record matches.
 */
using System.Linq;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Produto.Repositorios.Estoque
{
	public class InventarioRepository : RepositoryBase<Inventario>, IInventarioRepository
	{
		/// <summary>
		/// Matches on product, branch, batch, physical location and reading, the whole key of the
		/// record.
		/// </summary>
		public Inventario Obter(string codigoProduto, string codigoFilial, string loteInterno, string descricaoLocalFisico, decimal leitura)
		{
			// The null alias only gives the lambdas a typed name for the queried entity.
			// NHibernate reads it as an expression and never dereferences it.
			Inventario inventarioAlias = null;

			Inventario inventario = Session.QueryOver(() => inventarioAlias)
				.Where(() => inventarioAlias.Produto.Codigo == codigoProduto)
				.And(() => inventarioAlias.CodigoFilial == codigoFilial)
				.And(() => inventarioAlias.LoteInterno == loteInterno)
				.And(() => inventarioAlias.DescricaoLocalFisico == descricaoLocalFisico)
				.And(() => inventarioAlias.Leitura == leitura)
				.SingleOrDefault();

			return inventario;
		}
	}
}
