/*
 * Holds the merged item list, which may be the quote's own list instance.
 */
using GalraRo.Entidades.Venda.Orcamento;
using System.Collections.Generic;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaItensUseCase
{
    public class AtualizarListaItensOutput
    {
        public IList<GalraRo.Entidades.Venda.Orcamento.ItemOrcamento> Itens { get;  set; }
    }
}
