/*
 * Declares no members of its own, so it has exactly the fields of PesquisaPadraoContract.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class PesquisaPadraoIntegracaoContract : PesquisaPadraoContract
    {
    }
}
