/*
 * Delegates system operations to the current Fenix session, copying the returned log state into
 * LogHelper and reading the DLL version.
 */
using GalraRo.Core.Logging;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Comum;

namespace GalraRo.Dominio.Repositorios
{
    public class SistemaRepository : ISistemaRepository
    {
        public int AtivarDesativarLogs()
        {
            var fenixContext = FenixSession.GetCurrent(false);
            var retorno = fenixContext.AtivarDesativarLogs();
            // Return code 2 turns SQL logging on; any other code turns it off.
            LogHelper.GravarLogSql = retorno == 2;
            return retorno;
        }

        public string ObterVersaoDll()
        {
            var fenixContext = FenixSession.GetCurrent(false);
            var retorno = fenixContext?.ObterVersaoDll();
            return retorno;
        }
    }
}
