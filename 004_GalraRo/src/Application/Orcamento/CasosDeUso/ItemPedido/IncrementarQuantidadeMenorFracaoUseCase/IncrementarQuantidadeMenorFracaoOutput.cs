/*
 * Returns the item and Orcamento as produced by DefinirQuantidade after the increment.
 */
namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.IncrementarQuantidadeMenorFracaoUseCase
{
    public class IncrementarQuantidadeMenorFracaoOutput
    {
        public Entidades.Venda.Orcamento.ItemOrcamento ItemOrcamento { get; set; }
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }
    }
}
