using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    public class FiltroCodigoIntegracaoContract : PesquisaPadraoContract
    {
    }
}
