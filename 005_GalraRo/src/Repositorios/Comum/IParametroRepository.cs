/*
 * Declares parameter reads by internal name, either globally or for an oid or item, plus type
 * lookup, an existence check, a bulk value change for web unit tests and a cache step; it extends
 * no base repository.
 */
using GalraRo.Comum;
using GalraRo.Core;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("ParametroRepository")]
    public interface IParametroRepository
    {
        string ObterParametro(string nomeInterno);
        string ObterParametro(string nomeInterno, int oid);
        TipoParametro ObterTipoParametro(string nome);
        string ObterParametroIndividual(string nomeInterno, int oidItem);
        void AlterarValorTodosParametroParaTesteUnitarioWeb(string nomeInterno, string valor);
        /// <summary>
        /// valorValidar defaults to null.
        /// </summary>
        bool VerificarSeExisteAlgumParametroConfigurado(string nomeInterno, string valorValidar = null);
        /// <summary>
        /// forcarLimparCache defaults to false.
        /// </summary>
        void ValidarLimparCache(bool forcarLimparCache = false);
    }
}
