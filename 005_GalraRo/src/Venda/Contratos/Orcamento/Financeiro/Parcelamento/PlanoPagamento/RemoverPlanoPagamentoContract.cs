namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento
{
    /// <summary>
    /// The quote after its payment plan was removed.
    /// </summary>
    public class RemoverPlanoPagamentoContract : OperacoesPlanoPagamentoBaseContract
    {
        public bool UtilizaPlanoPagamento { get; set; }
    }
}
