/*
 * Input and output values for a financing simulation: the plan, installment and grace codes, the
 * entry, the financed amount and the installment value.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Financeiro.Contratos.Parcelamento
{
    public class SimularFinanciamentoContract :  ContractBase
    {
        public int CodigoCarencia { get; set; }
        public int CodigoParcela { get; set; }
        public int CodigoPlanoPagamento { get; set; }
        public double ValorEntrada { get; set; }
        public double ValorFinanciado { get; set; }
        public double ValorParcela { get; set; }
    }
}
