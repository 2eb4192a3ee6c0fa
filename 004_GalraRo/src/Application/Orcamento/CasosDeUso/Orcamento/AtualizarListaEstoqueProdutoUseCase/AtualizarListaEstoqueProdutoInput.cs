/*
 * Carries the quote items to fill with stock data and the branch code passed to every stock
 * lookup.
 */
using GalraRo.Entidades.Venda.Orcamento;
using System.Collections.Generic;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaEstoqueProdutoUseCase
{
    public class AtualizarListaEstoqueProdutoInput
    {
        public IList<ItemOrcamento> Itens { get; set; }

        public string CodigoFilial { get; set; }
    }
}
