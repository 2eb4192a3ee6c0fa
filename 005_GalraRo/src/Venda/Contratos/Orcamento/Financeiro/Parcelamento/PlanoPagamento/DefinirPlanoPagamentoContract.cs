namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento
{
    /// <summary>
    /// Sets the payment plan, with no fields beyond the base plan operation.
    /// </summary>
    public class DefinirPlanoPagamentoContract : OperacoesPlanoPagamentoBaseContract
    {
    }
}
