/*
 * Drives GalraRo.Web's Web API base classes and token filters through an in-memory HttpServer,
 * using two small controllers that either return a user name or throw chosen exceptions. Call
 * builds a fresh route configuration for each request and returns the status code with the body,
 * parsed as JSON when it is an object. Every test runs inside WebDomain.Run, so the Web.config
 * settings load in a clean domain. The token tests also start a StandInServer on WebDomain.Port,
 * the port the config names as the REST API address, to answer the token validation calls.
 */
using System;
using System.Net;
using System.Net.Http;
using System.ServiceModel;
using System.Text;
using System.Web;
using System.Web.Http;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security.Credentials;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Web;
using GalraRo.Web.Security;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalraRo.Tests.Web
{
    /// <summary>
    /// Web API finds this controller by the PerfilWebTeste route segment. Post and Put differ only
    /// in which token attribute guards them. Get throws one of three exception kinds, chosen by id.
    /// </summary>
    public class PerfilWebTesteController : ApiControllerBase
    {
        [TokenAuthorize]
        public object Post() => GetResult(() => UsuarioLogado.Name);

        [TokenIntegracaoAuthorize]
        public object Put() => GetResult(() => UsuarioLogado.Name);

        public object Get(int id) => GetResult(() =>
        {
            // For id 1, a WCF fault whose detail carries Message and Type; the test expects both
            // passed through unchanged.
            if (id == 1) throw new FaultException<GenericFaultException>(new GenericFaultException { Message = "Sem estoque", Type = "EstoqueException" });
            // For id 2, a two-line domain error at Warn level; the test expects the line break
            // turned into <br> and the level reported.
            if (id == 2) throw new DomainLayerException("Linha 1\r\nLinha 2") { Level = ErrorLevel.Warn };
            throw new InvalidOperationException("Falhou");
        });
    }

    /// <summary>
    /// Api returns a Result envelope rather than a bare value. Id 21 yields Data 42. Id 0 throws
    /// inside GetResult and is expected back with HasError true and the message under
    /// Error.UserMessage.
    /// </summary>
    public class ResumoWebTesteController : Api
    {
        public Result<int> Get(int id) => GetResult<int>(() => id > 0 ? id * 2 : throw new DomainLayerException("Id invalido"));
    }

    /// <summary>GalraRo.Web's Web API bases and token filters, through Web API's own pipeline.</summary>
    public class WebApiTests
    {
        private static JObject Call(HttpMethod method, string path, string body = null)
        {
            // Always including error details keeps the exception information in the response
            // bodies that the assertions read.
            var config = new HttpConfiguration { IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always };
            config.Routes.MapHttpRoute("api", "api/{controller}/{id}", new { id = RouteParameter.Optional });
            // HttpClient sends straight into the HttpServer, so the API itself uses no socket or
            // port.
            using (var client = new HttpClient(new HttpServer(config)))
            {
                var request = new HttpRequestMessage(method, "http://localhost/api/" + path);
                if (body != null)
                    request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                var response = client.SendAsync(request).Result;
                string text = response.Content.ReadAsStringAsync().Result;
                // Only bodies beginning with { are parsed. A bare JSON string such as a user name
                // stays raw text, quotes included.
                return new JObject { ["status"] = (int)response.StatusCode, ["body"] = text.StartsWith("{") ? (JToken)JObject.Parse(text) : text };
            }
        }

        [Fact]
        public void ApiControllerBase_turns_faults_and_exceptions_into_message_and_type() => WebDomain.Run(ApiControllerBaseErrors);

        private static void ApiControllerBaseErrors()
        {
            var fault = Call(HttpMethod.Get, "PerfilWebTeste/1")["body"];
            Assert.Equal("Sem estoque", (string)fault["Message"]);
            Assert.Equal("EstoqueException", (string)fault["Type"]);

            var domain = Call(HttpMethod.Get, "PerfilWebTeste/2")["body"];
            Assert.Equal("Linha 1<br>Linha 2", (string)domain["Message"]);
            Assert.Equal("DomainLayerException", (string)domain["Type"]);
            Assert.Equal("Warn", (string)domain["Level"]);

            var other = Call(HttpMethod.Get, "PerfilWebTeste/3")["body"];
            Assert.Equal("InvalidOperationException", (string)other["Type"]);
        }

        [Fact]
        public void Api_wraps_outcome_in_result_envelope() => WebDomain.Run(ApiResultEnvelope);

        private static void ApiResultEnvelope()
        {
            var ok = Call(HttpMethod.Get, "ResumoWebTeste/21")["body"];
            Assert.False((bool)ok["HasError"]);
            Assert.Equal(42, (int)ok["Data"]);

            var error = Call(HttpMethod.Get, "ResumoWebTeste/0")["body"];
            Assert.True((bool)error["HasError"]);
            Assert.Equal("Id invalido", (string)error["Error"]["UserMessage"]);
        }

        [Fact]
        public void TokenAuthorize_lets_a_validated_token_in_and_forbids_the_rest() => WebDomain.Run(TokenAuthorize);

        private static void TokenAuthorize()
        {
            // Answers 200 with a user only for the security validation path with the exact token;
            // every other call gets 401. Query-string decoding turns a literal + into a space, so
            // the match needs the + in abc+1 to arrive escaped.
            using (var api = new StandInServer(WebDomain.Port, r =>
                r.Url.AbsolutePath == "/api/seguranca/validarToken" && r.QueryString["token"] == "abc+1"
                    ? Tuple.Create(200, "{\"Id\":7,\"Name\":\"Ana\"}")
                    : Tuple.Create(401, "")))
            {
                // Sets a current HttpContext with a session for the calls that follow, since the
                // in-memory host does not create one itself.
                WebDomain.NewHttpContext();
                // The token goes in the JSON body of a POST. A 200 carrying the validated user's
                // name shows that the filter accepted the token and set UsuarioLogado.
                var ok = Call(HttpMethod.Post, "PerfilWebTeste", "{\"token\":\"abc+1\"}");
                Assert.True((int)ok["status"] == 200, ok.ToString());
                Assert.Equal("\"Ana\"", (string)ok["body"]);

                // A token the server rejects with 401, and an empty token with an empty body, are
                // both expected to give 403 rather than the server's own status.
                Assert.Equal(403, (int)Call(HttpMethod.Post, "PerfilWebTeste", "{\"token\":\"outro\"}")["status"]);
                Assert.Equal(403, (int)Call(HttpMethod.Post, "PerfilWebTeste?token=", "")["status"]);
            }
        }

        [Fact]
        public void TokenIntegracaoAuthorize_reads_the_token_from_the_query_string_too() => WebDomain.Run(TokenIntegracaoAuthorize);

        private static void TokenIntegracaoAuthorize()
        {
            // Same pattern as the POST test, but on the integration validation path with its own
            // token.
            using (var api = new StandInServer(WebDomain.Port, r =>
                r.Url.AbsolutePath == "/api/integracao/validarToken" && r.QueryString["token"] == "int-9"
                    ? Tuple.Create(200, "{\"Id\":9,\"Name\":\"Integrador\"}")
                    : Tuple.Create(401, "")))
            {
                WebDomain.NewHttpContext();
                // A PUT with the token only in the query string and an empty body.
                var ok = Call(HttpMethod.Put, "PerfilWebTeste?token=int-9", "");
                Assert.True((int)ok["status"] == 200, ok.ToString());
                Assert.Equal("\"Integrador\"", (string)ok["body"]);

                Assert.Equal(403, (int)Call(HttpMethod.Put, "PerfilWebTeste?token=x", "")["status"]);
            }
        }
    }
}
