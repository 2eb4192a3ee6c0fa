/*
 * Tests how SessionManager and UsuarioLogado find values in a web setting. Each test runs on its
 * own thread through NaThread and builds HttpContext objects that share one in-process session but
 * differ in their x-AbaId item. Switching HttpContext.Current between them shows which values are
 * kept per tab, per session, per request or per thread. What the static accessors return is
 * gathered into one string and compared at the end.
 */
using System;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using GalraRo.Core.Contexts;
using GalraRo.Core.Security.Credentials;
using GalraRo.Infrastructure.CC.Core.Contexts;
using GalraRo.Security;
using GalraRo.Security.Session;
using Xunit;

namespace GalraRo.Tests.Security
{
    /// <summary>
    /// The signed-in user as web pages and services find it: per browser tab in the web session,
    /// else from the session, the request, the thread or the test context.
    /// </summary>
    public class SessaoTests
    {
        /// <summary>
        /// A context with a dummy request. A session is attached only when given, and the tab id
        /// goes into Items["x-AbaId"], where SessionManager is expected to find it.
        /// </summary>
        private static HttpContext NovoContextoWeb(HttpSessionStateContainer sessao, string abaId)
        {
            var contexto = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
            if (sessao != null) SessionStateUtility.AddHttpSessionStateToContext(contexto, sessao);
            if (abaId != null) contexto.Items["x-AbaId"] = abaId;
            return contexto;
        }

        /// <summary>
        /// In-process session with id "sessao1", a 20-minute timeout and cookie mode, marked new
        /// and writable.
        /// </summary>
        private static HttpSessionStateContainer NovaSessao() =>
            new HttpSessionStateContainer("sessao1", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false);

        /// <summary>
        /// Runs the action on a new thread so the HttpContext.Current and ThreadContext it sets
        /// never touch the test runner's thread. The finally clears both, and a failure is rethrown
        /// on the calling thread wrapped with the original as inner exception.
        /// </summary>
        private static T NaThread<T>(Func<T> acao)
        {
            var resultado = default(T);
            Exception falha = null;
            var thread = new Thread(() =>
            {
                try { resultado = acao(); }
                catch (Exception e) { falha = e; }
                finally { HttpContext.Current = null; ThreadContext.RemoveCurrent(); }
            });
            thread.Start();
            thread.Join();
            if (falha != null) throw new Exception("falhou na thread", falha);
            return resultado;
        }

        [Fact]
        public void SessionManagerGuardaOsValoresDeCadaAbaEmSeparado()
        {
            var visto = NaThread(() =>
            {
                var sessao = NovaSessao();
                HttpContext.Current = NovoContextoWeb(sessao, "aba1");
                SessionManager.UsuarioLogado = new UserCredential { Name = "ana" };
                SessionManager.AcaoPermitida = true;
                SessionManager.SiglaFuncionalidade = "ORC";
                // The session id comes out as "aba1_sessao1": tab id, underscore, session id.
                var id1 = SessionManager.SessionID;

                HttpContext.Current = NovoContextoWeb(sessao, "aba2");
                // The second tab sees none of the first tab's values: no user ("-"), AcaoPermitida
                // False and SessaoVendedorExpirada False.
                var aba2 = $"{SessionManager.UsuarioLogado?.Name ?? "-"} {SessionManager.AcaoPermitida} {SessionManager.SessaoVendedorExpirada}";
                SessionManager.SiglaFuncionalidade = "CLI";

                HttpContext.Current = NovoContextoWeb(sessao, "aba1");
                // Limpar on tab 1 clears only that tab's values; tab 2's "CLI" still reads back
                // afterwards.
                SessionManager.Limpar();
                var aba1Limpa = SessionManager.UsuarioLogado == null && SessionManager.SiglaFuncionalidade == null;

                HttpContext.Current = NovoContextoWeb(sessao, "aba2");
                return $"{id1} | {aba2} | {aba1Limpa} | {SessionManager.SiglaFuncionalidade}";
            });

            Assert.Equal("aba1_sessao1 | - False False | True | CLI", visto);
        }

        [Fact]
        public void SessionManagerSemAbaOuSemSessaoDescartaOsValores()
        {
            var visto = NaThread(() =>
            {
                // With no tab id the assigned user is dropped and reads back as null.
                HttpContext.Current = NovoContextoWeb(NovaSessao(), null);
                SessionManager.UsuarioLogado = new UserCredential { Name = "ana" };
                var semAba = SessionManager.UsuarioLogado == null;

                // With a tab but no session, UrlReturn is dropped and the id becomes "aba1_" with
                // nothing after the underscore.
                HttpContext.Current = NovoContextoWeb(null, "aba1");
                SessionManager.UrlReturn = "/x";
                return $"{semAba} {SessionManager.UrlReturn ?? "nulo"} {SessionManager.SessionID}";
            });

            Assert.Equal("True nulo aba1_", visto);
        }

        [Fact]
        public void UsuarioLogadoVemDaAbaDepoisDaThreadDepoisDoContextoDeTeste()
        {
            var visto = NaThread(() =>
            {
                // Precedence traced step by step: the test context alone gives "teste", a thread
                // credential overrides it ("thread", session 2), the request's Items["User"]
                // overrides that ("request"), and a value in the tab's session wins ("aba").
                TestContextMU.UserCredential = new UserCredential { Name = "teste", SessionId = 1 };
                try
                {
                    var deTeste = UsuarioLogado.Current.NomeUsuario;

                    ThreadContext.AddUserCredential(new UserCredential { Name = "thread", SessionId = 2 });
                    var daThread = UsuarioLogado.Current;

                    HttpContext.Current = NovoContextoWeb(NovaSessao(), "aba1");
                    HttpContext.Current.Items["User"] = new UserCredential { Name = "request" };
                    var doRequest = UsuarioLogado.Current.NomeUsuario;
                    SessionManager.UsuarioLogado = new UserCredential { Name = "aba" };

                    return $"{deTeste} {daThread.NomeUsuario}:{daThread.IdSessao} {doRequest} {UsuarioLogado.Current.NomeUsuario}";
                }
                finally { TestContextMU.UserCredential = null; }
            });

            Assert.Equal("teste thread:2 request aba", visto);
        }
    }
}
