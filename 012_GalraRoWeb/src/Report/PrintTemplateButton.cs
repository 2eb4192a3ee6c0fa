/*
 * Renders a print button in an MVC view and fetches the matching print-template markup from a
 * remote application over HTTP. RenderPrintTemplateButton fills defaults into the
 * PrintTemplateButtonData. When no functionality code is given, it takes one from the current
 * action's AuthorizeAttribute. It then makes two blocking GET requests, one for scripts and one
 * for templates. Each response is either written straight into the view or registered under the
 * "printtemplatebutton" key, the same key that RenderScriptsPrintTemplateButton and
 * RenderModalPrintTemplateButton pass to RenderScripts and RenderBodyHtmls.
 */
using Newtonsoft.Json;
using GalraRo.Core.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Web.WebPages;

namespace GalraRo.Web.Report
{
    public static class PrintTemplateButton
    {
        /// <summary>
        /// Each call yields "ImprimirTemplateButton-" followed by a fresh GUID, so several buttons
        /// on one page get distinct ids.
        /// </summary>
        private static string GenerateId()
        {
            return $"ImprimirTemplateButton-{Guid.NewGuid()}";
        }

        /// <summary>
        /// Reads the route's action name and collects AuthorizeAttribute instances from every
        /// public controller method whose name or ActionName matches it, ignoring case. It returns
        /// the Sigla of the first functionality on the first attribute found. Overloads of one
        /// action all contribute. The result is null when no method carries the attribute or the
        /// attribute lists no functionalities.
        /// </summary>
        private static string GetSiglaFuncionalidadeFromAction(HtmlHelper htmlHelper)
        {
            var action = (string)htmlHelper.ViewContext.RouteData.Values["action"];

            var customAttributes = htmlHelper.ViewContext.Controller.GetType().GetMethods()
                .Where(m => string.Equals(m.Name, action, StringComparison.OrdinalIgnoreCase)
                    || m.GetCustomAttributes(typeof(ActionNameAttribute), true).Cast<ActionNameAttribute>().Any(a => string.Equals(a.Name, action, StringComparison.OrdinalIgnoreCase)))
                .SelectMany(m => m.GetCustomAttributes(typeof(AuthorizeAttribute), true))
                .ToArray();

            if (customAttributes.Length == 0)
                return null;

            var authorizeAction = customAttributes.FirstOrDefault() as AuthorizeAttribute;
            // The null-conditional Count comparison treats a null Funcionalidades list like an
            // empty one, because null > 0 is false.
            if (authorizeAction == null || !(authorizeAction.Funcionalidades?.Count > 0))
                return null;

            return authorizeAction.Funcionalidades.First().Sigla;
        }

        public static IHtmlString RenderModalPrintTemplateButton(this HtmlHelper htmlHelper)
        {
            return htmlHelper.RenderBodyHtmls("printtemplatebutton");
        }

        /// <summary>
        /// Caller-supplied values always win over defaults, and the data object is modified in
        /// place.
        /// </summary>
        public static MvcHtmlString RenderPrintTemplateButton(this HtmlHelper htmlHelper, PrintTemplateButtonData data)
        {
            data.SiglaFuncionalidade = !string.IsNullOrEmpty(data.SiglaFuncionalidade) ? data.SiglaFuncionalidade : GetSiglaFuncionalidadeFromAction(htmlHelper);

            data.Id = !string.IsNullOrEmpty(data.Id) ? data.Id : GenerateId();
            // Selector defaults from Id, so it has to be set after Id; with a generated id it
            // becomes "#ImprimirTemplateButton-" plus the GUID.
            data.Selector = !string.IsNullOrEmpty(data.Selector) ? data.Selector : $"#{data.Id}";
            data.Text = !string.IsNullOrEmpty(data.Text) ? data.Text : "Imprimir";

            // The defaults are already written into data before this check, so the caller's object
            // changes even when nothing is rendered. SiglaAcao has no fallback, and without it or
            // a functionality code no request is made.
            if (string.IsNullOrEmpty(data.SiglaFuncionalidade) || string.IsNullOrEmpty(data.SiglaAcao))
                return null;

            data.Attributes = data.Attributes ?? new Dictionary<string, string>();
            // Add throws if the caller's Attributes already hold an "id" key; the caller's own
            // dictionary also gains the entry.
            data.Attributes.Add("id", data.Id);

            var builder = new TagBuilder("button") { InnerHtml = data.Text };
            builder.MergeAttributes(data.Attributes);

            // Both fetches run synchronously while the view is being written, before the button
            // markup is returned.
            WriteScriptsTemplatesHtml(htmlHelper, data);
            WriteTemplatesHtml(htmlHelper, data);

            return MvcHtmlString.Create(builder.ToString());
        }

        public static IHtmlString RenderScriptsPrintTemplateButton(this HtmlHelper htmlHelper)
        {
            return htmlHelper.RenderScripts("printtemplatebutton");
        }

        /// <summary>
        /// Requests the script markup from AppBaseAddress plus ScriptsTemplateRelativeUrl. It
        /// passes the token, user, functionality and action codes, trigger selector, callbacks and
        /// the permissions serialized as JSON. A failed status or empty body writes nothing. With
        /// RenderScripts set, the content goes out at the button's position; otherwise it is
        /// registered as a script under the "printtemplatebutton" key.
        /// </summary>
        private static void WriteScriptsTemplatesHtml(HtmlHelper htmlHelper, PrintTemplateButtonData data)
        {
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(AuthConfig.AppBaseAddress);

                var permissoesSerialized = data.Permissoes != null ? JsonConvert.SerializeObject(data.Permissoes) : null;

                var request = $"{AuthConfig.ScriptsTemplateRelativeUrl}?token={WebUtility.UrlEncode(data.Token)}&codigoUsuario={data.CodigoUsuario}&ip={data.Ip}&siglaFuncionalidade={HttpUtility.UrlEncode(data.SiglaFuncionalidade)}&siglaAcao={HttpUtility.UrlEncode(data.SiglaAcao)}&triggerElement={HttpUtility.UrlEncode(data.Selector)}&actionCallback={HttpUtility.UrlEncode(data.ActionCallback)}&javascriptAttributes={HttpUtility.UrlEncode(data.JavascriptAttributes)}&obterInformacoesEmailCallback={data.ObterInformacoesEmailCallback}&permissoes={permissoesSerialized}&validar={data.Validar}&javascriptCallbackImprimir={data.JavascriptCallbackImprimir}";

                // .Result blocks the rendering thread until the remote call completes.
                var response = client.GetAsync(request).Result;
                var content = (response != null && response.IsSuccessStatusCode) ? response.Content.ReadAsStringAsync().Result : null;
                if (!string.IsNullOrEmpty(content))
                {
                    if (data.RenderScripts)
                    {
                        htmlHelper.ViewContext.Writer.Write(content);
                    }
                    else
                    {
                        htmlHelper.Script(o => new HelperResult(writer =>
                        {
                            writer.Write(content);
                        }), "printtemplatebutton");
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same request pattern as the script fetch, but against TemplateRelativeUrl
        /// and with only the token, user, IP and permissions. RenderModal chooses between writing
        /// in place and registering the content as body HTML under the same key.
        /// </summary>
        private static void WriteTemplatesHtml(HtmlHelper htmlHelper, PrintTemplateButtonData data)
        {
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(AuthConfig.AppBaseAddress);

                var permissoesSerialized = data.Permissoes != null ? JsonConvert.SerializeObject(data.Permissoes) : null;

                var request = $"{AuthConfig.TemplateRelativeUrl}?token={WebUtility.UrlEncode(data.Token)}&codigoUsuario={data.CodigoUsuario}&ip={data.Ip}&permissoes={permissoesSerialized}";

                var response = client.GetAsync(request).Result;
                var content = (response != null && response.IsSuccessStatusCode) ? response.Content.ReadAsStringAsync().Result : null;
                if (string.IsNullOrEmpty(content))
                    return;

                if (data.RenderModal)
                {
                    htmlHelper.ViewContext.Writer.Write(content);
                }
                else
                {
                    htmlHelper.BodyHtml(o => new HelperResult(writer =>
                    {
                        writer.Write(content);
                    }), "printtemplatebutton");
                }
            }
        }
    }

    /// <summary>
    /// Input and working state for one print button. RenderPrintTemplateButton fills Id, Selector,
    /// Text and SiglaFuncionalidade when they are empty, and the remaining fields feed the query
    /// strings.
    /// </summary>
    public class PrintTemplateButtonData
    {
        public string ActionCallback { get; set; }

        public IDictionary<string, string> Attributes { get; set; }

        public int CodigoUsuario { get; set; }

        public string Id { get; set; }

        public string Ip { get; set; }

        public string JavascriptAttributes { get; set; }

        public string JavascriptCallbackImprimir { get; set; }

        public string ObterInformacoesEmailCallback { get; set; }

        public PrintTemplateButtonPermissoes Permissoes { get; set; }

        public bool RenderModal { get; set; }

        public bool RenderScripts { get; set; }

        public string Selector { get; set; }

        public string SiglaAcao { get; set; }

        public string SiglaFuncionalidade { get; set; }

        public string Text { get; set; }

        public string Token { get; set; }

        public string Validar { get; set; }
    }

    /// <summary>
    /// Groups the per-operation permissions sent with both requests as one JSON object; a null
    /// instance sends an empty permissoes value.
    /// </summary>
    public class PrintTemplateButtonPermissoes
    {
        public PrintTemplateButtonPermissao PermissaoAlterarAssunto { get; set; }

        public PrintTemplateButtonPermissao PermissaoAlterarCopia { get; set; }

        public PrintTemplateButtonPermissao PermissaoAlterarCopiaOculta { get; set; }

        public PrintTemplateButtonPermissao PermissaoAlterarMensagem { get; set; }

        public PrintTemplateButtonPermissao PermissaoAnexarArquivos { get; set; }

        public PrintTemplateButtonPermissao PermissaoEnviarEmail { get; set; }
    }

    public class PrintTemplateButtonPermissao
    {
        /// <summary>
        /// Permitido starts false until the caller sets it for this functionality and action code
        /// pair.
        /// </summary>
        public PrintTemplateButtonPermissao(string siglaFuncionalidade, string siglaAcao)
        {
            SiglaFuncionalidade = siglaFuncionalidade;
            SiglaAcao = siglaAcao;
        }

        public bool Permitido { get; set; }

        public string SiglaAcao { get; set; }

        public string SiglaFuncionalidade { get; set; }
    }
}
