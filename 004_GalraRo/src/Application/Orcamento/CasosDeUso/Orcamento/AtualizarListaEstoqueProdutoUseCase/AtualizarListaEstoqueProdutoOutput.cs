/*
 * Returns the input's own item list, with each item's stock list now filled.
 */
using GalraRo.Entidades.Venda.Orcamento;
using System.Collections.Generic;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaEstoqueProdutoUseCase
{
    public class AtualizarListaEstoqueProdutoOutput
    {
        public IList<ItemOrcamento> Itens { get; set; }
    }
}
