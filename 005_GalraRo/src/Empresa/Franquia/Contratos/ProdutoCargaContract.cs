/*
 * Per-product entry of a load; the price, markup and excluded fields are nullable, so unset values
 * stay null rather than zero or false.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Empresa.Franquia.Contratos
{
	public class ProdutoCargaContract : ContractBase
	{
		[Map("Produto.Codigo")]
		public string CodigoProduto { get; set; }
		public bool? Excluido { get; set; }
		public double? PrecoVenda { get; set; }
		public double? PrecoCompra { get; set; }
		public double? Markup { get; set; }
		public double? PrecoCusto { get; set; }
		public double? MarkupConsumidor { get; set; }
	}
}
