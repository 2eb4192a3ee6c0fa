/*
 * Holds the per-filial stock for the product, or null when the product code matched nothing.
 */
using GalraRo.Produto.Contratos;

namespace GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase
{
    public class ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoOutput
    {
        public ProdutoFiliaisContract ProdutoFiliais { get; set; }
    }
}
