/*
 * One sale expense line of a price simulation; Percentual is text, while Valor and Comissao are
 * doubles.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento
{
	public class DespesasVendaSimulacaoPrecoItemContract : ContractBase
	{
		public int Id { get; set; }
		public string Descricao { get; set; }
		public string Percentual { get; set; }
		public double Valor { get; set; }
		public double Comissao { get; set; }
		public bool Editavel { get; set; }
	}
}
