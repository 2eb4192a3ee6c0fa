/*
 * Groups budget items under a named environment for printing, holding the name and its list of
 * ItemOrcamentoContract entries.
 */
using GalraRo.Core;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using System.Collections.Generic;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class AmbienteImpressaoContract : ContractBase
    {
        public string Nome { get; set; }
        public List<ItemOrcamentoContract> Itens { get; set; }
    }
}
