/*
 * FilialOrcamento is moved to the top of the stock list and is used when the item has no
 * FilialRetirada.
 */
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase
{
    public class ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoInput
    {
        public string FilialOrcamento { get; set; }
        public ItemOrcamento ItemOrcamento { get; set; }
    }
}
