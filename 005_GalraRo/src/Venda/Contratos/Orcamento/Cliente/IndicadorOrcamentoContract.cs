/*
 * The referrer chosen for a quote, with its commission-release and billing-address flags.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Cliente
{
    public class IndicadorOrcamentoContract : ContractBase
    {
        public int Codigo { get; set; }
        public bool LiberarPagamentoComissaoCaixa { get; set; }
        public bool EnderecoFaturamentoIndicador { get; set; }
    }
}
