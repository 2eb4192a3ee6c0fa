/*
 * Sets up the OWIN pipeline. A first middleware answers CORS preflight OPTIONS requests itself and
 * passes every other request on to Web API, which routes by api/controller/action/id. Both paths
 * add the private-network allow header when the request asks for it.
 */
using Microsoft.Owin;
using Owin;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http;

namespace GalraRo.Seguranca.Licenciamento.WS
{
    public class Startup
    {
        // Cuida de tudo que vem pra cá e vai para os caminhos no meio
        public void Configuration(IAppBuilder appBuilder)
        {
            // This is registered before UseWebApi so that OPTIONS requests are answered here and
            // never reach the Web API routes.
            appBuilder.Use(async (contexto, proximo) => await _ResponderPreflightCors(contexto, proximo));

            var config = new System.Web.Http.HttpConfiguration();
            config.Routes.MapHttpRoute(
                name: "LicenciamentoApi",
                routeTemplate: "api/{controller}/{action}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );

            config.EnableCors();
            appBuilder.UseWebApi(config);
        }

        private Task _ResponderPreflightCors(IOwinContext contexto, System.Func<Task> proximo)
        {
            var request = contexto.Request;
            // Requests that are not OPTIONS only get the private-network header and then continue
            // down the pipeline.
            if (!string.Equals(request.Method, "OPTIONS", System.StringComparison.OrdinalIgnoreCase))
            {
                _AdicionarCabecalhoRedePrivada(contexto);
                return proximo();
            }

            var response = contexto.Response;
            var origem = request.Headers.Get("Origin");
            var metodoPreflight = request.Headers.Get("Access-Control-Request-Method");
            var cabecalhosPreflight = request.Headers.Get("Access-Control-Request-Headers");

            // The requested origin, method and headers are echoed back, so any caller passes. With
            // no Origin header, the wildcard is sent.
            response.Headers.Set("Access-Control-Allow-Origin", string.IsNullOrEmpty(origem) ? "*" : origem);
            response.Headers.Set("Access-Control-Allow-Methods", string.IsNullOrEmpty(metodoPreflight) ? "GET, POST, OPTIONS" : metodoPreflight);
            response.Headers.Set("Access-Control-Allow-Headers", string.IsNullOrEmpty(cabecalhosPreflight) ? "*" : cabecalhosPreflight);
            // Browsers may cache this preflight answer for 600 seconds.
            response.Headers.Set("Access-Control-Max-Age", "600");
            response.Headers.Set("Vary", "Origin");
            _AdicionarCabecalhoRedePrivada(contexto);

            // Returning a completed task without calling proximo ends the request here with an
            // empty 200 response.
            response.StatusCode = (int)HttpStatusCode.OK;
            response.ReasonPhrase = "OK";
            return Task.FromResult(0);
        }

        private void _AdicionarCabecalhoRedePrivada(IOwinContext contexto)
        {
            // Only the value "true", in any letter case, adds the header. Any other value or a
            // missing header adds nothing.
            if (string.Equals(contexto.Request.Headers.Get("Access-Control-Request-Private-Network"), "true", System.StringComparison.OrdinalIgnoreCase))
            {
                contexto.Response.Headers.Set("Access-Control-Allow-Private-Network", "true");
            }
        }
    }
}
