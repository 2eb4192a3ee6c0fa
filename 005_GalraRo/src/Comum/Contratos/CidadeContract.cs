using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class CidadeContract : ContractBase
    {
    }
}
