using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class CategoriaContract : ContractBase
    {
    }
}
