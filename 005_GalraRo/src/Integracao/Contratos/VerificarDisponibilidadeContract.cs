using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    public class VerificarDisponibilidadeContract : ContractBase
    {
    }
}
