using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Autorizado
{
    public class AutorizadoContract : ContractBase
    {
    }
}
