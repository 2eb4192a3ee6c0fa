/*
 * Empty subclass whose members all come from OperacoesPlanoPagamentoBaseContract.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento
{
    public class DefinirPlanoPagamentoComEntradaContract : OperacoesPlanoPagamentoBaseContract
    {
    }
}
