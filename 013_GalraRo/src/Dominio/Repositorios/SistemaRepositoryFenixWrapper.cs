/*
 * Provides the same system operations without a session object. Toggling logs flips the local
 * flag. The DLL version comes from a temporary SistemaFenix instance that is created, queried and
 * destroyed, in that order.
 */
using GalraRo.Core;
using GalraRo.Core.Logging;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Comum;
using GalraRo.Vendedor.Contratos;

namespace GalraRo.Dominio.Repositorios
{
    public class SistemaRepositoryFenixWrapper : ISistemaRepository
    {
        public int AtivarDesativarLogs()
        {
            int retorno = -1;
            LogHelper.GravarLogSql = !LogHelper.GravarLogSql;
            // 2 means logging is now on and 3 means off; SistemaRepository also reads 2 as on.
            retorno = LogHelper.GravarLogSql ? 2 : 3;
            return retorno;
        }
        public string ObterVersaoDll()
        {
            using (var invokeContext = InvokeContext2.GetForCurrentUser())
            {
                var fenixInstance = invokeContext.CreateSessionInstance("SistemaFenix", false, false, true)._();
                var versao = invokeContext.CallInstanceMethod<string>(fenixInstance, "ObterVersaoDLL")._();
                invokeContext.CallInstanceMethod(fenixInstance, "Destroy")._();
                return versao;
            }
        }
    }
}
