/*
 * Returns the item with its new quantity and the Orcamento with recalculated totals.
 */
namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.DefinirQuantidadeUseCase
{
    public class DefinirQuantidadeOutput
    {
        public Entidades.Venda.Orcamento.ItemOrcamento ItemOrcamento { get; set; }
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }
    }
}
