/*
 * Groups budget items for printing under a cost center, identified by its name and the customer
 * cost-center id.
 */
using GalraRo.Core;
using GalraRo.Venda.Contratos.Orcamento.Produto;
using System.Collections.Generic;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class CentroCustoImpressaoContract : ContractBase
    {
        public string NomeCentroCusto { get; set; }
        public int IdClienteCentroCusto { get; set; }
        public List<ItemOrcamentoContract> Itens { get; set; }
    }
}
