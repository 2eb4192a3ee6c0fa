/*
 * Empty subclass that carries only what OperacoesPlanoPagamentoBaseContract declares.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento
{
    public class DefinirParcelaPlanoPagamentoContract : OperacoesPlanoPagamentoBaseContract
    {
    }
}
