/*
 * Authorizes Web API requests by taking a token from the JSON body, or else from the "token" query
 * parameter, and sending it with the client IP to a remote validation endpoint. A successful reply
 * that deserializes to a credential is stored in the session as "User" and the request proceeds. A
 * missing token or a rejected validation produces a 403 response carrying SessionExpiredException.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security;
using GalraRo.Core.Security.Credentials;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http.Controllers;

namespace GalraRo.Web.Security
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true)]
    public class TokenAuthorizeAttribute : System.Web.Http.AuthorizeAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            // The body is read synchronously; an empty body deserializes to null, which sends the
            // lookup on to the query string.
            dynamic bodyMessageJs = JsonConvert.DeserializeObject(actionContext.Request.Content.ReadAsStringAsync().Result);

            if (bodyMessageJs == null || bodyMessageJs.token == null)
            {
                // verificar se vem na query string (caso de pesquisas via HTML Form)
                var idParams = actionContext.Request.GetQueryNameValuePairs()
                    .Where(x => x.Key == "token");

                Dictionary<string, string> queryParams = idParams.ToDictionary(x => x.Key, x => x.Value);
                if (queryParams.ContainsKey("token"))
                {
                    // The query value is wrapped in an anonymous object so the checks below read
                    // .token the same way as for a JSON body.
                    bodyMessageJs = new { token = queryParams["token"] };
                }
            }

            // An empty token string counts as missing.
            if (bodyMessageJs == null || bodyMessageJs.token == null || string.IsNullOrEmpty(bodyMessageJs.token.ToString()))
            {
                HandleUnauthorizedRequest(actionContext);
            }
            else
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(AuthConfig.RestApiBaseAddress);

                    // The validation path is a format string: the URL-encoded token fills {0} and
                    // the client IP fills {1}, so a token "a b" is sent as "a+b".
                    HttpResponseMessage response = client.GetAsync(
                        string.Format(AuthConfig.ValidateTokenPath,
                        HttpUtility.UrlEncode(bodyMessageJs.token.ToString()),
                        WebHelper.GetClientIpAddress(actionContext.Request))
                        ).Result;

                    // A null or non-success response leaves this null, which leads to the 403
                    // branch.
                    string userCredJsString = response != null && response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;

                    if (userCredJsString != null)
                    {
                        var userClientInfo = JsonConvert.DeserializeObject<UserCredential>(userCredJsString);

                        if (userClientInfo != null)
                        {
                            // Returning here skips base.OnAuthorization, so the base check runs
                            // only after a rejection has already set the response.
                            HttpContext.Current.Session["User"] = userClientInfo;
                            return;
                        }
                        else
                        {
                            HandleUnauthorizedRequest(actionContext);
                        }
                    }
                    else
                    {
                        HandleUnauthorizedRequest(actionContext);
                    }
                }

                base.OnAuthorization(actionContext);
            }
        }
        protected override void HandleUnauthorizedRequest(HttpActionContext actionContext)
        {
            // Replaces the base class's 401 with a 403 response.
            actionContext.Response = actionContext.Request
                .CreateErrorResponse(HttpStatusCode.Forbidden, new SessionExpiredException());
        }
    }
}
