/*
 * Declares system calls that return the DLL version as text and an int from toggling logs; it
 * extends no base repository.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("SistemaRepository")]
    [FenixWrapperDependent]
    public interface ISistemaRepository
    {
        string ObterVersaoDll();
        int AtivarDesativarLogs();
    }
}
