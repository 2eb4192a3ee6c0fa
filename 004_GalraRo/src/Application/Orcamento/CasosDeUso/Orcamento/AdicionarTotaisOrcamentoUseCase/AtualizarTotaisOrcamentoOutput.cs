/*
 * Holds the quote after its totals were copied from the service.
 */
namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarTotaisOrcamentoUseCase
{
    public class AtualizarTotaisOrcamentoOutput
    {
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }
    }
}
