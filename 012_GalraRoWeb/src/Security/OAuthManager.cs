using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using DotNetOpenAuth.OAuth2;
using GalraRo.Core.Security;
using Newtonsoft.Json;

namespace GalraRo.Web.Security
{
    /// <summary>
    /// Signs users in through the OAuth authorization server that AuthConfig names.
    /// </summary>
    public static class OAuthManager
    {
        private static WebServerClient Client => new WebServerClient(
            new AuthorizationServerDescription
            {
                AuthorizationEndpoint = new Uri(AuthConfig.AuthorizationEndpoint),
                TokenEndpoint = new Uri(AuthConfig.TokenEndpoint)
            },
            AuthConfig.ClientIdentifier, AuthConfig.ClientSecret);

        /// <summary>Null unless the request is the authorization server sending the user back.</summary>
        public static IAuthorizationState ProcessUserAuthorization(HttpRequestBase request)
        {
            return Client.ProcessUserAuthorization(request);
        }

        /// <summary>Sends the browser to sign in and come back to the address it asked for; ends the response.</summary>
        public static void PrepareRequestUserAuthorization(HttpContextBase httpContext)
        {
            httpContext.Response.Redirect(Client.PrepareRequestUserAuthorization(httpContext.Request.Url).AbsoluteUri, true);
        }

        /// <summary>The signed-in user's data, read from the REST API with the access token.</summary>
        public static T GetUserData<T>(IAuthorizationState authorization)
        {
            using (var client = new HttpClient { BaseAddress = new Uri(AuthConfig.RestApiBaseAddress) })
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authorization.AccessToken);
                var response = client.GetAsync(AuthConfig.UserDataPath).Result;
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            }
        }
    }
}
