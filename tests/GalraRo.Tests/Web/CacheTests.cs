/*
 * Checks GalraRo.Web's three memo caches, with each test body run through WebDomain.Run:
 * ApplicationCache keyed by argument, RequestCache by the x-RequestId item between IniciarCache
 * and FinalizarCache, and UsuarioLogadoCache by the session user's SessionId. The static _runs
 * counter is bumped inside each value factory, so a repeated result with an unchanged count shows
 * a cache hit, and each test expects the count to start at zero.
 */
using GalraRo.Core.Security.Credentials;
using GalraRo.Web.Cache;
using Xunit;

namespace GalraRo.Tests.Web
{
    /// <summary>GalraRo.Web's memo caches, switched on by CacheConfig's appSettings.</summary>
    public class CacheTests
    {
        private static int _runs;

        /// <summary>
        /// Multiplying by 0 bumps _runs while keeping the result at valor × 10, so Contar(1) is
        /// always 10.
        /// </summary>
        private static int Contar(int valor) => ApplicationCache.Cachear(valor, () => ++_runs * 0 + valor * 10);

        [Fact]
        public void ApplicationCache_runs_a_function_once_per_argument() => WebDomain.Run(ApplicationCacheOnce);

        private static void ApplicationCacheOnce()
        {
            Assert.Equal(10, Contar(1));
            Assert.Equal(10, Contar(1));
            Assert.Equal(20, Contar(2));
            // Three calls but two runs: the second Contar(1) was answered from the cache.
            Assert.Equal(2, _runs);
        }

        private static string Nome(int id) => RequestCache.Cachear(id, () => "cliente " + id + " #" + ++_runs);

        [Fact]
        public void RequestCache_keeps_values_for_one_request_only() => WebDomain.Run(RequestCachePerRequest);

        private static void RequestCachePerRequest()
        {
            WebDomain.NewHttpContext().Items["x-RequestId"] = "req-1";
            RequestCache.IniciarCache();
            Assert.Equal("cliente 7 #1", Nome(7));
            Assert.Equal("cliente 7 #1", Nome(7));
            RequestCache.FinalizarCache();

            WebDomain.NewHttpContext().Items["x-RequestId"] = "req-2";
            RequestCache.IniciarCache();
            // Same id, new request id: the factory runs again, and "#2" shows the first request's
            // entry was not reused.
            Assert.Equal("cliente 7 #2", Nome(7));
        }

        private static string Menu() => UsuarioLogadoCache.Cachear("menu", () => "menu #" + ++_runs);

        [Fact]
        public void UsuarioLogadoCache_keeps_values_per_user_session() => WebDomain.Run(UsuarioLogadoCachePerSession);

        private static void UsuarioLogadoCachePerSession()
        {
            WebDomain.NewHttpContext().Session["User"] = new UserCredential { SessionId = 5 };
            Assert.Equal("menu #1", Menu());
            Assert.Equal("menu #1", Menu());

            WebDomain.NewHttpContext().Session["User"] = new UserCredential { SessionId = 6 };
            Assert.Equal("menu #2", Menu());

            // IniciarCache is expected to drop the current user's entries, so the factory runs a
            // third time.
            UsuarioLogadoCache.IniciarCache();
            Assert.Equal("menu #3", Menu());
        }
    }
}
