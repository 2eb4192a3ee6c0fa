/*
 * MVC authorization filter that checks the user's session and, if Funcionalidades is set, their
 * permissions. When the session holds a token, a remote API is asked whether the app session is
 * still valid. If it is not, the request is marked so the denied handler sends the user to logout.
 * With a session, only the permission check remains. Without one, the filter tries to complete an
 * OAuth authorization and stores the resulting user in the session. HandleUnauthorizedRequest uses
 * the marks left behind to choose between a JSON error, a logout or home redirect, or a new OAuth
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using DotNetOpenAuth.OAuth2;
using GalraRo.Core;
using GalraRo.Web.Security;
using System.Net.Http;
using GalraRo.Core.Security;
using Newtonsoft.Json;
using GalraRo.Core.Security.Credentials;
using Common.Logging;

namespace GalraRo.Web
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class AuthorizeAttribute : System.Web.Mvc.AuthorizeAttribute
    {
        /// <summary>
        /// Kept only so the getter returns what was set; the parsed list lives in Funcionalidades.
        /// </summary>
        private string _jsonFuncionalidades = null;

        public AuthorizeAttribute()
        {
        }

        /// <summary>
        /// A Sigla with no acoes accepts any permitted entry for that Sigla.
        /// </summary>
        public AuthorizeAttribute(string siglaFuncionalidade, params string[] acoes)
        {
            Funcionalidades = new List<Funcionalidade>
            {
                new Funcionalidade(siglaFuncionalidade, acoes)
            };
        }

        public string JsonFuncionalidades
        {
            get
            {
                return _jsonFuncionalidades;
            }
            set
            {
                _jsonFuncionalidades = value;

                // Null or empty JSON leaves Funcionalidades as it was, for example the list built
                // by the constructor.
                if (!string.IsNullOrEmpty(value))
                {
                    Funcionalidades = JsonConvert.DeserializeObject<List<Funcionalidade>>(value);
                }
            }
        }

        /// <summary>
        /// Null or empty means no permission check: every request that gets past the session steps
        /// is allowed.
        /// </summary>
        public List<Funcionalidade> Funcionalidades;

        private bool Authorize(HttpContextBase httpContext)
        {
            try
            {
                var session = GetSession(httpContext);

                using (var web = new HttpClient())
                {
                    web.BaseAddress = new Uri(AuthConfig.RestApiBaseAddress);
                    var token = session?.UserData?.Token;
                    if (token != null)
                    {
                        // The call is waited on synchronously, and the token is URL-encoded into
                        // the query.
                        var responseMsg = web.GetAsync($"api/seguranca/validarSessaoAplicativo?token={HttpUtility.UrlEncode(token)}").Result;
                        // A non-success status is treated the same as an invalid session.
                        var response = responseMsg != null && responseMsg.IsSuccessStatusCode ? responseMsg.Content.ReadAsStringAsync().Result : null;
                        if (response == null)
                        {
                            // Marker header that HandleUnauthorizedRequest reads to redirect to
                            // the logout action.
                            httpContext.Request.Headers.Add("SessionExpiredLogout", "true");
                            return false;
                        }
                        else
                        {
                            // The body must be a JSON boolean; false means the app session ended.
                            if (!JsonConvert.DeserializeObject<bool>(response))
                            {
                                httpContext.Request.Headers.Add("SessionExpiredLogout", "true");
                                return false;
                            }
                        }
                    }
                }

                // A session without a token, or one whose token validated, goes straight to the
                // permission check.
                if (session != null)
                {
                    return UsuarioPermitidoFuncionalidade(httpContext);
                }

                // No session: try to finish an OAuth response on this request; null means there is
                // none, and the denied handler starts the flow.
                IAuthorizationState authorization = OAuthManager.ProcessUserAuthorization(httpContext.Request);
                if (authorization == null)
                {
                    return false;
                }

                // The session is stored before the permission check, so a user denied here stays
                // signed in for later requests.
                httpContext.Session["AuthSession"] = new AuthSession()
                {
                    UserData = OAuthManager.GetUserData<UserCredential>(authorization),
                    AuthorizationState = authorization,
                };

                return UsuarioPermitidoFuncionalidade(httpContext);
            }
            catch (Exception ex)
            {
                LogManager.GetLogger<AuthorizeAttribute>().Error(ex);
                // Logged and rethrown, so an error during the check surfaces as an exception
                // rather than a denial.
                throw;
            }
        }

        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            return Authorize(httpContext);
        }

        private AuthSession GetSession(HttpContextBase httpContext)
        {
            return (httpContext?.Session?["AuthSession"]) as AuthSession;
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            if (filterContext.HttpContext.Request.IsAjaxRequest())
            {
                // Only UsuarioPermitidoFuncionalidade writes this entry, and it only writes false,
                // so after one denial later AJAX failures in the session are reported as
                // AccessDenied.
                var acaoPermitida = filterContext.HttpContext.Session["acaoPermitida"];

                // When the entry is absent or true, the failure is reported as an expired session.
                if (acaoPermitida != null && !(bool)acaoPermitida)
                {
                    filterContext.Result = new JsonResult()
                    {
                        Data = new { Message = "Ação não permitida.", Type = "AccessDenied" },
                        JsonRequestBehavior = JsonRequestBehavior.AllowGet
                    };
                }
                else
                {
                    filterContext.Result = new JsonResult()
                    {
                        Data = new { Message = "A sua sessão do aplicativo expirou. Por favor realize o login novamente.", Type = "SessionExpired" },
                        JsonRequestBehavior = JsonRequestBehavior.AllowGet
                    };
                }
            }
            else if (filterContext.HttpContext.Request.Headers.AllKeys.Contains("SessionExpiredLogout"))
            {
                // For a non-AJAX request whose token failed validation, redirect to the logout
                // action.
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary { { "action", "Sair" }, { "controller", "Usuario" } });
            }
            else if (GetSession(filterContext.HttpContext) != null && !UsuarioPermitidoFuncionalidade(filterContext.HttpContext))
            {
                // Signed in but not permitted: the permission check runs again here and the user
                // is sent to the home page.
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary { { "action", "Index" }, { "controller", "Home" } });
            }
            else
            {
                // Otherwise there is no session and no OAuth result, so the OAuth authorization
                // request is started.
                OAuthManager.PrepareRequestUserAuthorization(filterContext.HttpContext);
            }
        }

        /// <summary>
        /// Administrators pass without further checks. A denial for a user who has data sets
        /// acaoPermitida to false in the session; a missing session or missing user data returns
        /// false without setting it.
        /// </summary>
        private bool UsuarioPermitidoFuncionalidade(HttpContextBase httpContext)
        {
            if (Funcionalidades == null || !Funcionalidades.Any())
            {
                return true;
            }

            var sessao = httpContext.Session["AuthSession"] as AuthSession;

            if (sessao?.UserData == null)
            {
                return false;
            }

            UserCredential UsuarioLogado = sessao.UserData;

            if (UsuarioLogado.Data?.Administrador == true)
            {
                return true;
            }

            if (UsuarioLogado.Permissoes == null || !UsuarioLogado.Permissoes.Any())
            {
                httpContext.Session["acaoPermitida"] = false;
                return false;
            }

            bool usuarioPermitido = false;

            foreach (var funcionalidadePermitida in Funcionalidades)
            {
                if (funcionalidadePermitida != null)
                {
                    // When Acoes is listed, both Sigla and action must match: Sigla "CLI" with
                    // Acoes {"INC","ALT"} accepts a permission (CLI, ALT, Permitido true) but not
                    // (CLI, EXC, true). A null Permitido counts as denied.
                    usuarioPermitido = funcionalidadePermitida.Acoes != null && funcionalidadePermitida.Acoes.Any()
                        ? UsuarioLogado.Permissoes.Any(p => p.SiglaFuncionalidade == funcionalidadePermitida.Sigla && funcionalidadePermitida.Acoes.Any(a => a == p.SiglaAcao) ? p.Permitido ?? false : false)
                        : UsuarioLogado.Permissoes.Any(p => p.SiglaFuncionalidade == funcionalidadePermitida.Sigla ? p.Permitido ?? false : false);

                    // The first entry that matches is enough, and the remaining entries are
                    // skipped.
                    if (usuarioPermitido)
                    {
                        break;
                    }
                }
            }

            if (!usuarioPermitido)
            {
                httpContext.Session["acaoPermitida"] = false;
            }

            return usuarioPermitido;
        }
    }
}
