using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Cliente
{
    public class IndicadorOrcamentoContract : ContractBase
    {
    }
}
