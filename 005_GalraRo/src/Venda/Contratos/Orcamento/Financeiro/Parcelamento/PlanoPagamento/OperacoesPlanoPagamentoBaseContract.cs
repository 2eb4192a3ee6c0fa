using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento
{
    /// <summary>
    /// Base of the results of the payment-plan operations on a quotation.
    /// </summary>
    public class OperacoesPlanoPagamentoBaseContract : ContractBase
    {
    }
}
