using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class ComunicacaoContract : ContractBase
    {
    }
}
