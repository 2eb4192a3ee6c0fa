using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class ItemOrcamentoContract : ContractBase
    {
    }
}
