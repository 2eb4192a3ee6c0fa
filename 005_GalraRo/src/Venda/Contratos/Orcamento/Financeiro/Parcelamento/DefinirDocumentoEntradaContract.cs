/*
 * Adds no members; all of its data comes from OperacoesPlanoPagamentoBaseContract under its own
 * type name.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento
{
    using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento;

    public class DefinirDocumentoEntradaContract : OperacoesPlanoPagamentoBaseContract
    {
    }
}
