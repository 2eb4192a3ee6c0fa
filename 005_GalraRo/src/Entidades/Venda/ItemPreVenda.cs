/*
 * Holds one product line of a pre-sale: the parent PreVenda, the product code and the loaded
 * Produto, the quantity, and a delivery type tagged with the Map name TipoEntregaDefinido.
 */
using GalraRo.Core.Reflection;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Entidades.Produto;

namespace GalraRo.Entidades.Venda
{
	public class ItemPreVenda : DomainBaseRepository<ItemPreVenda, IItemPreVendaRepository>
	{
		public virtual int Id { get; set; }

		public virtual PreVenda PreVenda { get; set; }

		public virtual string CodigoProduto { get; set; }

		public virtual double Quantidade { get; set; }

		[Map("TipoEntregaDefinido")]
		public virtual string TipoEntrega { get; set; }

		public virtual Produto.Produto Produto { get; set; }
	}
}
