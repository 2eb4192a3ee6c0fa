/*
 * Empty subclass; all of its data comes from OperacoesPlanoPagamentoBaseContract.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento
{
    public class DefinirCarenciaPlanoPagamentoContract : OperacoesPlanoPagamentoBaseContract
    {
    }
}
