/*
 * Payment form as used for printing: sales area and default rate as decimals, a cash indicator
 * held as a string, code, entry, name, and a customer-block flag.
 */
using GalraRo.Core;

namespace GalraRo.Financeiro.Contratos.Parcelamento
{
    public class FormaPagamentoImpressaoContract : ContractBase
    {
        public decimal AreaVenda { get; set; }

        /// <summary>
        /// A string, unlike the bool AVista on the e-commerce mapping.
        /// </summary>
        public string Avista { get; set; }

        public int Codigo { get; set; }

        public int Entrada { get; set; }

        public string Nome { get; set; }

        public bool TipoDocumentoBloqueadoParaCliente { get; set; }

        public decimal TaxaPadrao { get; set; }
    }
}
