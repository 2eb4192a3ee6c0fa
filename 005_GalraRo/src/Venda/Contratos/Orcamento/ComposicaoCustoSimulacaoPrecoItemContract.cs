/*
 * One cost component line of a price simulation: the component name, the calculation type as text,
 * and a double value.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class ComposicaoCustoSimulacaoPrecoItemContract : ContractBase
    {
        public string Composicao { get; set; }
        public string TipoCalculo { get; set; }
        public double Valor { get; set; }
    }
}
