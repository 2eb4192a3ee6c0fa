/*
 * Parameters for adding an item to an Orcamento: the item data as a CriarItemOrcamentoContract,
 * flags named for totals, indices and prices, and the SistemaMU.
 */
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Infrastructure.CC.Core;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItemUseCase
{
    public class AdicionarItemInput
    {
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }
        public CriarItemOrcamentoContract Produto { get; set; }
        public bool AtualizarTotais { get; set; }
        public bool AtualizarIndices { get; set; }
        public bool DefinirPrecos { get; set; }
        public SistemaMU Sistema { get; set; }
    }
}
