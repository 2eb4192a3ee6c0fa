/*
 * Wraps the current user's credential and resolves it from whichever ambient source is available:
 * the SessionManager tab store, the session, the request items, the thread context, then the test
 * context. Each read of Current builds a new wrapper, so the per-instance caches of session id,
 * name and password last only as long as that instance. A static constructor hands LogMU a
 * callback to this lookup so log entries can carry the credential. RequestId follows a similar
 * fallback chain for the request id.
 */
using System;
using System.Web;
using GalraRo.Core;
using GalraRo.Core.Contexts;
using GalraRo.Core.Logging;
using GalraRo.Core.Security.Credentials;
using GalraRo.Infrastructure.CC.Core.Contexts;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using GalraRo.Security.Session;
using GalraRo.Spring;

namespace GalraRo.Security
{
    public class UsuarioLogado
    {
        private int? _idSessao = null;
        private string _nomeUsuario = null;
        private string _senha = null;

        static UsuarioLogado()
        {
            LogMU.DefinirFuncaoObterUsuarioLogado(() => Current?.UserCredential);
        }

        public static UsuarioLogado Current
        {
            get
            {
                new LogMU("CC_SECURITY", new string[] { "UsuarioLogado.Current" }, false, true, null);

                // Sources are tried in order and the first non-null one wins; for example, a
                // credential in the tab store hides one stored under "User" in the session.
                return new Func<UsuarioLogado>(() =>
                {
                    var usuario = SessionManager.UsuarioLogado
                        ?.Pipe(u => u)
                        ?.Pipe(u => new UsuarioLogado
                        {
                            UserCredential = u
                        });

                    return usuario;
                }).Invoke()
                ?? new Func<UsuarioLogado>(() =>
                {
                    // Each fallback reads its own source and returns null when that source is
                    // empty, which passes control to the next one in the chain.
                    var userLogado = HttpContext.Current?.Session?["User"];
                    if (userLogado == null)
                        return null;

                    return userLogado
                        .Pipe(u => (UserCredential)u)
                        ?.Pipe(u => new UsuarioLogado
                        {
                            UserCredential = u
                        });
                }).Invoke()
                ?? new Func<UsuarioLogado>(() =>
                {
                    var userLogado = System.Web.HttpContext.Current?.Items?["User"];
                    if (userLogado == null)
                        return null;

                    return userLogado
                        .Pipe(u => (UserCredential)u)
                        ?.Pipe(u => new UsuarioLogado
                        {
                            UserCredential = u
                        });
                }).Invoke()
                ?? new Func<UsuarioLogado>(() =>
                {
                    return ThreadContext.Current
                        ?.UserCredential
                        ?.Pipe(u => new UsuarioLogado
                        {
                            UserCredential = u
                        });
                }).Invoke()
                ?? new Func<UsuarioLogado>(() =>
                 {
                     // Last resort when no web or thread context holds a user; returns null when
                     // the test context has none either.
                     return TestContextMU.UserCredential?.Pipe(u => new UsuarioLogado { UserCredential = u });
                 }).Invoke();
            }
        }

        public static string RequestId
        {
            get
            {
                return new Func<string>(() =>
                {
                    // Checks Items first, then thread data under the same "x-RequestId" key, then
                    // the test context.
                    if (System.Web.HttpContext.Current?.Items == null)
                        return null;

                    return (System.Web.HttpContext.Current?.Items["x-RequestId"] as string);
                }).Invoke()
                ?? new Func<string>(() => ThreadContext.Current?.GetData<string>("x-RequestId")).Invoke()
                ?? new Func<string>(() => TestContextMU.RequestId).Invoke()
;
            }
        }

        public int? IdSessao
        {
            get
            {
                if (!_idSessao.HasValue)
                {
                    // A null result is not cached, so later reads retry the conversion while the
                    // credential lacks a session id.
                    int? _ = _idSessao = UserCredential?.SessionId.ToInt32();
                    return _;
                }
                return _idSessao;
            }
            set
            {
                _idSessao = value;
            }
        }

        public string NomeUsuario
        {
            get
            {
                // An empty name also counts as unset, so assigning "" makes the next read fall
                // back to the credential's name.
                if (String.IsNullOrEmpty(_nomeUsuario))
                {
                    string _ = _nomeUsuario = UserCredential?.Name;
                    return _;
                }
                return _nomeUsuario;
            }
            set
            {
                _nomeUsuario = value;
            }
        }

        public string Senha
        {
            get
            {
                if (String.IsNullOrEmpty(_senha))
                {
                    string _ = _senha = UserCredential?.Password;

                    return _;
                }
                return _senha;
            }
            set
            {
                _senha = value;
            }
        }

        public UserCredential UserCredential { get; set; }

        public void Refresh()
        {
            // Copies this instance's credential onto the object the factory returns under
            // "UsuarioLogado", keeping that object in step with this one.
            var usuario = ObjectFactory.GetObjectFromObjectID<UsuarioLogado>("UsuarioLogado");

            usuario.UserCredential = this.UserCredential;
        }
    }
}
