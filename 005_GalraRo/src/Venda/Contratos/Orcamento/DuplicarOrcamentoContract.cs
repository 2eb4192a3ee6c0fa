/*
 * Carries only the identifier for the duplicated budget.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class DuplicarOrcamentoContract : ContractBase
    {
        public string IdentificadorNovoOrcamento { get; set; }
    }
}
