// Stand-in for DotNetOpenAuth (OAuth 2 client), which no registry here serves: the authorization-code flow of a web
// server client as GalraRo.Web's OAuthManager uses it (send the user to the authorization server, then exchange the
// returned code at the token endpoint).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using Newtonsoft.Json.Linq;

namespace DotNetOpenAuth.OAuth2
{
    /// <summary>The tokens granted to this client for the signed-in user.</summary>
    public interface IAuthorizationState
    {
        string AccessToken { get; set; }
    }

    public class AuthorizationState : IAuthorizationState
    {
        public string AccessToken { get; set; }
    }

    public class AuthorizationServerDescription
    {
        public Uri AuthorizationEndpoint { get; set; }
        public Uri TokenEndpoint { get; set; }
    }

    public class ProtocolException : Exception
    {
        public ProtocolException(string message) : base(message) { }
    }

    public class WebServerClient
    {
        private readonly AuthorizationServerDescription _server;
        private readonly string _clientIdentifier;
        private readonly string _clientSecret;

        public WebServerClient(AuthorizationServerDescription server, string clientIdentifier, string clientSecret)
        {
            _server = server;
            _clientIdentifier = clientIdentifier;
            _clientSecret = clientSecret;
        }

        /// <summary>The authorization endpoint address that asks the user to let this client in and come back to returnTo.</summary>
        public Uri PrepareRequestUserAuthorization(Uri returnTo, IEnumerable<string> scope = null)
        {
            var query = HttpUtility.ParseQueryString(_server.AuthorizationEndpoint.Query);
            query["response_type"] = "code";
            query["client_id"] = _clientIdentifier;
            query["redirect_uri"] = returnTo.AbsoluteUri;
            if (scope != null)
                query["scope"] = string.Join(" ", scope);
            return new UriBuilder(_server.AuthorizationEndpoint) { Query = query.ToString() }.Uri;
        }

        /// <summary>
        /// Reads the authorization server's answer from the request this client was sent back with: null when the
        /// request carries none, else the tokens the code is exchanged for.
        /// </summary>
        public IAuthorizationState ProcessUserAuthorization(HttpRequestBase request)
        {
            if (request.QueryString["error"] != null)
                throw new ProtocolException("Authorization refused: " + request.QueryString["error"]);
            string code = request.QueryString["code"];
            if (code == null)
                return null;

            var back = HttpUtility.ParseQueryString(request.Url.Query);
            back.Remove("code");
            back.Remove("state");
            var callback = new UriBuilder(request.Url) { Query = back.ToString() }.Uri;

            using (var http = new HttpClient())
            {
                var response = http.PostAsync(_server.TokenEndpoint, new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "grant_type", "authorization_code" },
                    { "code", code },
                    { "redirect_uri", callback.AbsoluteUri },
                    { "client_id", _clientIdentifier },
                    { "client_secret", _clientSecret },
                })).Result;
                string body = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                    throw new ProtocolException($"Token endpoint answered {(int)response.StatusCode}: {body}");

                return new AuthorizationState { AccessToken = (string)JObject.Parse(body)["access_token"] };
            }
        }
    }
}
