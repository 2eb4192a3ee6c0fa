/*
 * Runs GalraRo.Web's MVC base controller, filters and results the way ASP.NET MVC runs them. A
 * test controller derived from ControllerBase defines one small action per behavior. Executar
 * builds an HttpContext through WebDomain, hands route data to the controller's
 * IController.Execute and returns the text the response wrote. The Authorize and image tests start
 * local HTTP listeners on WebDomain.Port that answer the calls the code under test makes. Filters
 * are also called directly, with contexts built by hand, and each fact hands its body to
 * WebDomain.Run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security.Credentials;
using GalraRo.Web;
using GalraRo.Web.Filters;
using GalraRo.Web.Security;
using Newtonsoft.Json.Linq;
using Xunit;
using ControllerBase = GalraRo.Web.ControllerBase;

namespace GalraRo.Tests.Web
{
    public class OrcamentoWebTesteController : ControllerBase
    {
        /// <summary>
        /// The result is read back as JSON, with the date as ISO 8601 text that has no time-zone
        /// suffix.
        /// </summary>
        public ActionResult Obter() => GetJsonResult(() => new { Numero = 1001, Data = new DateTime(2024, 5, 17) });

        /// <summary>
        /// When the lambda returns normally the response is "OK". A DomainLayerException turns into
        /// JSON carrying Message, Type and Level.
        /// </summary>
        public ActionResult Validar(int quantidade) => ExecuteResult(() =>
        {
            // The CRLF in the message comes back as "<br>" in the JSON, and the Warn level is
            // carried through.
            if (quantidade <= 0) throw new DomainLayerException("Quantidade\r\ninvalida") { Level = ErrorLevel.Warn };
        });

        /// <summary>
        /// Only a credential holding functionality "VEN" with action "INC" allowed gets "incluido".
        /// </summary>
        [GalraRo.Web.Authorize("VEN", "INC")]
        public ActionResult Incluir() => Content("incluido");

        /// <summary>
        /// Prints the bound decimal in invariant culture. A null value writes no text.
        /// </summary>
        public ActionResult Total(decimal? valor) => Content(valor?.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>GalraRo.Web's MVC base controller, filters and results, run by MVC's own controller pipeline.</summary>
    public class MvcTests
    {
        /// <summary>Runs an action the way MvcHandler does and returns what the response carried.</summary>
        private static string Executar(string action, string query = "", string form = null, params string[] headers)
        {
            var output = new StringWriter();
            // The response text is written into output, which is read once the action is done.
            var http = WebDomain.NewHttpContext("OrcamentoWebTeste/" + action, query, form, output, headers);
            return Executar(http, output, action);
        }

        private static string Executar(HttpContext http, StringWriter output, string action)
        {
            var route = new RouteData();
            // The controller and action route values are what MVC uses to pick and run the action.
            route.Values["controller"] = "OrcamentoWebTeste";
            route.Values["action"] = action;
            ((IController)new OrcamentoWebTesteController()).Execute(new RequestContext(new HttpContextWrapper(http), route));
            // Flush sends the buffered response to output before it is read, or the text could
            // still be sitting in the buffer.
            http.Response.Flush();
            return output.ToString();
        }

        [Fact]
        public void ControllerBase_answers_json_ok_or_the_domain_error() => WebDomain.Run(ControllerBaseResults);

        private static void ControllerBaseResults()
        {
            var json = JObject.Parse(Executar("Obter"));
            Assert.Equal(1001, (int)json["Numero"]);
            Assert.Equal("2024-05-17T00:00:00", json["Data"].ToString(Newtonsoft.Json.Formatting.None).Trim('"'));

            // A successful ExecuteResult answers the bare text "OK".
            Assert.Equal("OK", Executar("Validar", "quantidade=3"));

            var error = JObject.Parse(Executar("Validar", "quantidade=0"));
            Assert.Equal("Quantidade<br>invalida", (string)error["Message"]);
            Assert.Equal("DomainLayerException", (string)error["Type"]);
            Assert.Equal("Warn", (string)error["Level"]);
        }

        [Fact]
        public void Authorize_checks_the_app_session_then_the_feature_permission() => WebDomain.Run(AuthorizeFeature);

        private static void AuthorizeFeature()
        {
            using (var api = new StandInServer(WebDomain.Port, r =>
                Tuple.Create(200, r.Url.AbsolutePath == "/api/seguranca/validarSessaoAplicativo" && r.QueryString["token"] == "t 1" ? "true" : "false")))
            {
                var output = new StringWriter();
                // The request is marked as XMLHttpRequest, and the denial further down is read as
                // JSON.
                var http = WebDomain.NewHttpContext("OrcamentoWebTeste/Incluir", "", null, output, "X-Requested-With: XMLHttpRequest");
                var permitido = new UserCredential { Token = "t 1", Permissoes = new List<PermissaoCredential> { new PermissaoCredential { SiglaFuncionalidade = "VEN", SiglaAcao = "INC", Permitido = true } } };
                // Administrador is false, so the permission list alone decides access.
                permitido.AddData("Administrador", false);
                http.Session["AuthSession"] = new AuthSession { UserData = permitido };
                Assert.Equal("incluido", Executar(http, output, "Incluir"));
                // The token reaches the validation call URL-encoded, with its space as "+".
                Assert.Contains("/api/seguranca/validarSessaoAplicativo?token=t+1", api.Requests);

                output = new StringWriter();
                http = WebDomain.NewHttpContext("OrcamentoWebTeste/Incluir", "", null, output, "X-Requested-With: XMLHttpRequest");
                // Same token, but the allowed action is "CON", not the "INC" the action demands.
                var semAcao = new UserCredential { Token = "t 1", Permissoes = new List<PermissaoCredential> { new PermissaoCredential { SiglaFuncionalidade = "VEN", SiglaAcao = "CON", Permitido = true } } };
                semAcao.AddData("Administrador", false);
                http.Session["AuthSession"] = new AuthSession { UserData = semAcao };
                Assert.Equal("AccessDenied", (string)JObject.Parse(Executar(http, output, "Incluir"))["Type"]);
            }
        }

        [Fact]
        public void Authorize_signs_in_through_oauth_when_there_is_no_session() => WebDomain.Run(AuthorizeOAuth);

        private static void AuthorizeOAuth()
        {
            using (var api = new StandInServer(WebDomain.Port, r =>
                r.Url.AbsolutePath == "/oauth/token" ? Tuple.Create(200, "{\"access_token\":\"at-1\",\"expires_in\":3600}")
                : r.Url.AbsolutePath == "/api/seguranca/usuario" && r.Headers["Authorization"] == "Bearer at-1"
                    ? Tuple.Create(200, "{\"Name\":\"Ana\",\"Data\":{\"Administrador\":false},\"Permissoes\":[{\"SiglaFuncionalidade\":\"VEN\",\"SiglaAcao\":\"INC\",\"Permitido\":true}]}")
                    : Tuple.Create(404, "")))
            {
                var output = new StringWriter();
                // No AuthSession exists here, only an authorization code in the query, so the
                // filter has to sign in first.
                var http = WebDomain.NewHttpContext("OrcamentoWebTeste/Incluir", "code=c-9", null, output);

                Assert.Equal("incluido", Executar(http, output, "Incluir"));
                // After sign-in the filter stored the user read from the API and the access token
                // in the session.
                var session = (AuthSession)http.Session["AuthSession"];
                Assert.Equal("Ana", session.UserData.Name);
                Assert.Equal("at-1", session.AuthorizationState.AccessToken);
            }
        }

        [Fact]
        public void BrowserCheckFilter_accepts_listed_browsers_from_their_minimum_version() => WebDomain.Run(BrowserCheck);

        private static void BrowserCheck()
        {
            var filter = new BrowserCheckFilter();
            // Chrome passes from major version 50 and fails at 49.
            Assert.True(filter.BrowserSuportado(new Navegador("Chrome", 50)));
            Assert.False(filter.BrowserSuportado(new Navegador("Chrome", 49)));
            Assert.True(filter.BrowserSuportado(new Navegador("Firefox", 3)));
            Assert.False(filter.BrowserSuportado(new Navegador("IE", 11)));
            // A browser the filter does not list is accepted.
            Assert.True(filter.BrowserSuportado(new Navegador("Unknown", 0)));
        }

        [Fact]
        public void BrowserData_reads_a_bare_major_number_as_the_minimum_version() => WebDomain.Run(BrowserDataCheck);

        private static void BrowserDataCheck()
        {
            // The version text is reduced to its major number, so 51 passes and 49 fails.
            Assert.True(new BrowserData { browser = "Chrome", version = "51.0.2704" }.IsBrowserSupported());
            Assert.False(new BrowserData { browser = "Chrome", version = "49.0" }.IsBrowserSupported());
        }

        [Fact]
        public void UsuarioPermitidoAcao_finds_the_action_as_mvc_routes_it_whatever_its_case() => WebDomain.Run(PermitidoAcao);

        private static void PermitidoAcao()
        {
            // The path and the action name are lowercase, while the attribute declares "Incluir".
            var http = new HttpContextWrapper(WebDomain.NewHttpContext("orcamentowebteste/incluir"));
            var usuario = new UserCredential { Permissoes = new List<PermissaoCredential> { new PermissaoCredential { SiglaFuncionalidade = "VEN", SiglaAcao = "INC", Permitido = true } } };
            usuario.AddData("Administrador", false);
            http.Session["AuthSession"] = new AuthSession { UserData = usuario };
            var route = new RouteData();
            route.Values["action"] = "incluir";
            // Vista serves both as the view and as the view-data container the HtmlHelper needs.
            var vista = new Vista();
            var html = new HtmlHelper(new ViewContext(new ControllerContext(http, route, new OrcamentoWebTesteController()), vista, vista.ViewData, new TempDataDictionary(), new StringWriter()), vista);

            Assert.True(GalraRo.Web.Security.Html.HtmlHelpers.UsuarioPermitidoAcao(html, "INC"));
        }

        private sealed class Vista : IView, IViewDataContainer
        {
            public ViewDataDictionary ViewData { get; set; } = new ViewDataDictionary();
            public void Render(ViewContext viewContext, TextWriter writer) { }
        }

        /// <summary>
        /// Only Browser and MajorVersion are overridden, and every other
        /// HttpBrowserCapabilitiesBase member keeps the base behavior, which throws
        /// NotImplementedException.
        /// </summary>
        private sealed class Navegador : HttpBrowserCapabilitiesBase
        {
            private readonly string _browser;
            private readonly int _major;
            public Navegador(string browser, int major) { _browser = browser; _major = major; }
            public override string Browser => _browser;
            public override int MajorVersion => _major;
        }

        [Fact]
        public void RenderScriptsFilter_reads_the_flag_from_query_or_form_defaulting_to_true() => WebDomain.Run(RenderScripts);

        private static void RenderScripts()
        {
            // The query's "false" turns scripts off, no flag at all gives true, and a form field
            // is read the same way as the query.
            Assert.False(RenderScriptsPara(WebDomain.NewHttpContext("OrcamentoWebTeste/Obter", "renderScripts=false")));
            Assert.True(RenderScriptsPara(WebDomain.NewHttpContext("OrcamentoWebTeste/Obter")));
            Assert.False(RenderScriptsPara(WebDomain.NewHttpContext("OrcamentoWebTeste/Obter", "", "renderScripts=false")));
        }

        private static bool RenderScriptsPara(HttpContext http)
        {
            var controller = new OrcamentoWebTesteController();
            controller.ControllerContext = new ControllerContext(new HttpContextWrapper(http), new RouteData(), controller);
            // The filter writes the flag into the controller's ViewData, which is why the
            // controller needs a context.
            new RenderScriptsFilter().OnResultExecuting(new ResultExecutingContext(controller.ControllerContext, new EmptyResult()));
            return (bool)controller.ViewData["RenderScripts"];
        }

        [Fact]
        public void NumberParameterFilter_fills_a_decimal_the_binder_left_empty() => WebDomain.Run(NumberParameter);

        private static void NumberParameter()
        {
            // Under pt-BR the dot groups thousands and the comma marks decimals, so "1.234,56" is
            // 1234.56.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            var controller = new OrcamentoWebTesteController();
            var http = new HttpContextWrapper(WebDomain.NewHttpContext("OrcamentoWebTeste/Total", "", "valor=1.234,56"));
            var context = new ActionExecutingContext(new ControllerContext(http, new RouteData(), controller),
                new ReflectedActionDescriptor(typeof(OrcamentoWebTesteController).GetMethod("Total"), "Total", new ReflectedControllerDescriptor(typeof(OrcamentoWebTesteController))),
                new Dictionary<string, object> { { "valor", null } });

            new NumberParameterFilter().OnActionExecuting(context);

            Assert.Equal(1234.56m, context.ActionParameters["valor"]);
        }
    }
}

namespace GalraRo.Tests.Web
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using GalraRo.Web.ProviderFactories;

    /// <summary>GalraRo.Web's image results and the JSON value provider, on a request as MVC runs them.</summary>
    public class MvcResultTests
    {
        private static byte[] Png(int width, int height)
        {
            // A blank bitmap of the given size, PNG-encoded.
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>Runs a result on a request; returns the response's content type and bytes.</summary>
        private static Tuple<string, byte[]> Executar(ActionResult result)
        {
            var http = WebDomain.NewHttpContext("Imagens/foto.png");
            try
            {
                result.ExecuteResult(new ControllerContext(new HttpContextWrapper(http), new RouteData(), new OrcamentoWebTesteController()));
            }
            catch (ThreadAbortException)
            {
                // A result that ends the response aborts the thread. ResetAbort cancels that, so
                // the test can go on to read the response.
                Thread.ResetAbort();
            }
            return Tuple.Create(http.Response.ContentType, WebDomain.ResponseBody(http));
        }

        [Fact]
        public void Image_results_stream_the_picture_with_its_mime_type() => WebDomain.Run(ImageResults);

        private static void ImageResults()
        {
            var png = Png(40, 20);
            var listener = new System.Net.HttpListener();
            listener.Prefixes.Add($"http://localhost:{WebDomain.Port}/");
            listener.Start();
            // Serves exactly two requests, both with the same PNG: one for ProxyImageResult and
            // one for SquaredImageResult.
            new Thread(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    var context = listener.GetContext();
                    context.Response.OutputStream.Write(png, 0, png.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            using (listener)
            {
                // The content type comes from the ".png" file name, and the bytes pass through
                // unchanged.
                Assert.Equal(Tuple.Create("image/png", png), Executar(new ImageResult(new MemoryStream(png), "foto.png")));
                Assert.Equal(Tuple.Create("image/png", png), Executar(new ProxyImageResult($"http://localhost:{WebDomain.Port}/fotos/foto.png")));

                // The 40 x 20 picture fetched over HTTP comes back as a 10 x 10 image.
                var squaredPng = Executar(new SquaredImageResult($"http://localhost:{WebDomain.Port}/fotos/foto.png", 10, 10)).Item2;
                using (var squared = Image.FromStream(new MemoryStream(squaredPng)))
                    Assert.Equal(new Size(10, 10), squared.Size);
            }
        }

        [Fact]
        public void JsonDotNetValueProviderFactory_flattens_a_json_body_into_binder_keys() => WebDomain.Run(JsonValueProvider);

        private static void JsonValueProvider()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            // Nested objects and arrays in the body, with a price written as pt-BR text.
            var http = WebDomain.NewHttpContext("OrcamentoWebTeste/Salvar", "", "{\"Cliente\":{\"Nome\":\"Ana\"},\"Itens\":[{\"Preco\":\"1.234,56\"},{\"Codigo\":7}]}",
                null, "Content-Type: application/json");
            var provider = new JsonDotNetValueProviderFactory().GetValueProvider(
                new ControllerContext(new HttpContextWrapper(http), new RouteData(), new OrcamentoWebTesteController()));

            // The lowercase key still finds Cliente.Nome.
            Assert.Equal("Ana", provider.GetValue("cliente.nome").AttemptedValue);
            // The price text is read as the number 1234.56 under pt-BR.
            Assert.Equal(1234.56, provider.GetValue("Itens[0].Preco").RawValue);
            // A JSON integer comes out as a long.
            Assert.Equal(7L, provider.GetValue("Itens[1].Codigo").RawValue);
            Assert.True(provider.ContainsPrefix("Itens"));
        }
    }
}
