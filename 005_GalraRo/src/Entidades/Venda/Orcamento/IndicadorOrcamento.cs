/*
 * Extends Indicador with nullable commission data for an Orcamento, where null means the value was
 * not set.
 */
using GalraRo.Entidades.Cliente;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class IndicadorOrcamento : Indicador
    {
        public double? BaseCalculoComissao { get; set; }
        public bool? EnderecoFaturamentoIndicador { get; set; }
        public bool? LiberarPagamentoComissaoCaixa { get; set; }
        public double? ValorComissao { get; set; }
    }
}
