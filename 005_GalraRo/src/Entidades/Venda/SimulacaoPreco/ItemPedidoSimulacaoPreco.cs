/*
 * Holds one item of an order price simulation: order number, product code and loaded Produto,
 * supplier invoice price, sale price and cost. It also holds an expense reference with its
 * percentage and value, and the TipoPesquisa applied. It only carries data for its repository.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco;
using GalraRo.Spring.Data;
using GalraRo.Entidades.Produto;

namespace GalraRo.Entidades.Venda.SimulacaoPreco
{
	public class ItemPedidoSimulacaoPreco : DomainBaseRepository<ItemPedidoSimulacaoPreco, IItemPedidoSimulacaoPrecoRepository>
	{
		public virtual int Id { get; set; }

		public virtual int? NumeroPedido { get; set; }

		public virtual string CodigoProduto { get; set; }

		public virtual int? OidItem { get; set; }

		public virtual double? PrecoNfFornecedor { get; set; }

		public virtual double? PrecoVenda { get; set; }

		public virtual double? ValorCusto { get; set; }

		public virtual int? OidTipoPesquisa { get; set; }

		public virtual int? IdDespesa { get; set; }

		public virtual double? Percentual { get; set; }

		public virtual double? Valor { get; set; }

		public virtual Produto.Produto Produto { get; set; }

		public virtual TipoPesquisa TipoPesquisa { get; set; }
	}
}
