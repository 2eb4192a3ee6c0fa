/*
 * Names the item, its Orcamento and the step QuantAdicionar; zero means one unit or the smallest
 * fraction.
 */
namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.IncrementarQuantidadeMenorFracaoUseCase
{
    public class IncrementarQuantidadeMenorFracaoInput
    {
        public Entidades.Venda.Orcamento.ItemOrcamento ItemOrcamento { get; set; }
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }
        public double QuantAdicionar { get; set; }
    }
}
