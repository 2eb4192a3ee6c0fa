/*
 * Authorizes Web API requests by an integration token, taken from the JSON body or, failing that,
 * the query string. The token and caller IP go to a REST validation endpoint; a deserialized
 * credential is stored in the session and lets the request proceed, while any missing token,
 * failed call or empty result produces a 403 response.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security;
using GalraRo.Core.Security.Credentials;
using Newtonsoft.Json;

namespace GalraRo.Web.Security
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class TokenIntegracaoAuthorizeAttribute : System.Web.Http.AuthorizeAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            var bodyJson = actionContext.Request.Content.ReadAsStringAsync().Result;
            // A JSON object without a token property yields a null body.token, which sends the
            // lookup to the query string.
            dynamic body = JsonConvert.DeserializeObject(bodyJson);
            if (body == null || body.token == null)
            {
                // If "token" appears twice in the query string, ToDictionary throws on the
                // duplicate key.
                var dic = actionContext.Request.GetQueryNameValuePairs()
                    .Where(x => x.Key == "token")
                    .ToDictionary(x => x.Key, x => x.Value);
                if (dic.ContainsKey("token"))
                {
                    // Wrapping the query value in an object lets the checks below read body.token
                    // the same way for both sources.
                    body = new { token = dic["token"] };
                }
            }

            if (body == null || body.token == null || String.IsNullOrEmpty(body.token.ToString()))
            {
                HandleUnauthorizedRequest(actionContext);
                return;
            }

            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(AuthConfig.RestApiBaseAddress);
                // The configured path format receives the URL-encoded token as {0} and the client
                // IP as {1}.
                HttpResponseMessage postTask = client.GetAsync(String.Format(AuthConfig.ValidateTokenIntegracaoPath, HttpUtility.UrlEncode(body.token.ToString()), WebHelper.GetClientIpAddress(actionContext.Request))).Result;

                var result = postTask != null && postTask.IsSuccessStatusCode
                    ? postTask.Content.ReadAsStringAsync().Result
                    : null;

                if (result != null)
                {
                    UserCredential userCredential = JsonConvert.DeserializeObject<UserCredential>(result);
                    if (userCredential != null)
                    {
                        // Success returns here, so base authorization is not run for a validated
                        // token.
                        HttpContext.Current.Session["User"] = userCredential;
                        return;
                    }
                }

                HandleUnauthorizedRequest(actionContext);
            }

            base.OnAuthorization(actionContext);
        }

        protected override void HandleUnauthorizedRequest(HttpActionContext actionContext)
        {
            // Every rejection returns 403 Forbidden carrying a SessionExpiredException, not 401.
            actionContext.Response = actionContext.Request.CreateErrorResponse(HttpStatusCode.Forbidden, new SessionExpiredException());
        }
    }
}
