/*
 * Carries the quote whose totals AtualizarTotaisOrcamento updates in place.
 */
namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarTotaisOrcamentoUseCase
{
    public class AtualizarTotaisOrcamentoInput
    {
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }
    }
}
