namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento
{
    /// <summary>
    /// Sets the down payment value, with no fields beyond the base plan operation.
    /// </summary>
    public class DefinirValorEntradaPlanoPagamentoContract : OperacoesPlanoPagamentoBaseContract
    {
    }
}
