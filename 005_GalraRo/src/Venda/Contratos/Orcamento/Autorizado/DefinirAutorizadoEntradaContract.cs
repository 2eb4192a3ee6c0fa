using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Autorizado
{
    public class DefinirAutorizadoEntradaContract : ContractBase
    {
    }
}
