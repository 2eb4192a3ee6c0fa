/*
 * Transfer contract for a payment method: area, cash marker, entry, term installment count,
 * default rate, and whether the document type is blocked for the client.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Financeiro.Contratos.Parcelamento
{
	public class FormaPagamentoContract : ContractBase
	{
		public decimal AreaVenda { get; set; }
		public string Avista { get; set; }
		public int Codigo { get; set; }
		public int Entrada { get; set; }
		public string Nome { get; set; }
        public int QuantidadeParcelasPrazo { get; set; }
        public bool TipoDocumentoBloqueadoParaCliente { get; set; }
        public decimal TaxaPadrao { get; set; }
    }
}
