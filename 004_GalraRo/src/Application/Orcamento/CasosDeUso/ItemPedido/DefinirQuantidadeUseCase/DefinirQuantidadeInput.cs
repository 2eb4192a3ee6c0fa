/*
 * Carries the item, its Orcamento and the new quantity for DefinirQuantidade, which rejects a null
 * Quantidade.
 */
namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.DefinirQuantidadeUseCase
{
    public class DefinirQuantidadeInput
    {
        public Entidades.Venda.Orcamento.ItemOrcamento ItemOrcamento { get; set; }
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }
        public double? Quantidade { get; set; }
        public double? QuantidadeSolicitada { get; set; }
    }
}
