/*
 * Filter for sales areas by seller, user, branch, customer and budget type; the user and customer
 * codes are ints, and the others are strings.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Venda.AreaVenda
{
	public class FiltroAreaVendaContract
	{
		public string CodigoVendedor { get; set; }

		public int CodigoUsuario { get; set; }

		public string CodigoFilial { get; set; }

		public int CodigoCliente { get; set; }

		public string TipoOrcamento { get; set; }

	}
}
