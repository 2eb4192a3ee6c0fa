/*
 * Razor HTML helpers that render a button or text box only when the signed-in user may perform the
 * given actions, plus entry points for secured view sections and menus. Permission checks read an
 * AuthSession object from the HTTP session, and an administrator flag grants everything.
 * UsuarioPermitidoAcao uses reflection to find the AuthorizeAttribute on the controller method
 * serving the current route action, then asks UsuarioPermitidoFuncionalidadeAcao about each
 * feature it lists. A denied control renders as an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Reflection;
using System.Web.Mvc.Html;
using System.Web.Security;
using System.Collections;
using System.Security.Principal;
using System.Security.Claims;
using System.Net.Http;
using GalraRo.Core.Security;

namespace GalraRo.Web.Security.Html
{
    public static class HtmlHelpers
    {
        public static MvcHtmlString Button(this HtmlHelper helper, string innerHtml, IDictionary<string, object> htmlAttributes)
        {
            var builder = new TagBuilder("button") { InnerHtml = innerHtml };
            builder.MergeAttributes(htmlAttributes);
            return MvcHtmlString.Create(builder.ToString());
        }

        /// <summary>
        /// Returned as IDisposable so a view can wrap markup in a using block; the listed actions
        /// are handed to SegurancaSection.
        /// </summary>
        public static IDisposable IniciarSegurancaView(this HtmlHelper htmlHelper, params string[] acoesPermitidas)
        {
            return new SegurancaSection(htmlHelper, acoesPermitidas);
        }

        public static MenuSegurancaBuilder MenuSeguranca(this HtmlHelper htmlHelper)
        {
            return new MenuSegurancaBuilder(htmlHelper);
        }

        public static MvcHtmlString SegurancaButton(this HtmlHelper htmlHelper, string innerHtml, object htmlAttributes, params string[] acoesPermitidas)
        {
            // Converts the anonymous object to a dictionary, turning underscores in property names
            // into hyphens, so data_id becomes data-id.
            var htmlAttributesDictionary = HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes);

            // Any one of the listed actions is enough; on denial MvcHtmlString.Empty is returned
            // and nothing is written.
            if (!htmlHelper.UsuarioPermitidoAcao(acoesPermitidas))
                return MvcHtmlString.Empty;

            return htmlHelper.Button(innerHtml, htmlAttributesDictionary);
        }

        public static MvcHtmlString SegurancaTextBox(this HtmlHelper htmlHelper, string name, object value, object htmlAttributes, params string[] acoesPermitidas)
        {
            var htmlAttributesDictionary = HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes);

            if (!htmlHelper.UsuarioPermitidoAcao(acoesPermitidas))
                return MvcHtmlString.Empty;

            return htmlHelper.TextBox(name, value, htmlAttributesDictionary);
        }

        public static bool UsuarioPermitidoAcao(this HtmlHelper htmlHelper, params string[] acoes)
        {
            var action = (string)htmlHelper.ViewContext.RouteData.Values["action"];

            // Picks the controller's public methods whose name, or ActionName alias, equals the
            // route action ignoring case, and gathers their AuthorizeAttribute instances,
            // inherited ones included; GET and POST overloads of one action all contribute.
            var customAttributes = htmlHelper.ViewContext.Controller.GetType().GetMethods().Where(m => string.Equals(m.Name, action, StringComparison.OrdinalIgnoreCase) || m.GetCustomAttributes(typeof(ActionNameAttribute), true).Cast<ActionNameAttribute>().Any(a => string.Equals(a.Name, action, StringComparison.OrdinalIgnoreCase))).SelectMany(m => m.GetCustomAttributes(typeof(AuthorizeAttribute), true)).ToArray();

            // An action with no AuthorizeAttribute cannot be checked, so this throws instead of
            // allowing or denying.
            if (customAttributes.Length == 0)
                throw new Exception($"{action} - Não é possível validar ação '{acoes[0]}' porque não foi encontrado a funcionalidade");

            // Only the first attribute found is used, even when several matching methods carry
            // different ones.
            var authorizeAction = customAttributes.FirstOrDefault() as AuthorizeAttribute;
            // An attribute that names no features imposes no per-feature restriction, so the
            // control is shown.
            if (authorizeAction == null || authorizeAction.Funcionalidades == null || !authorizeAction.Funcionalidades.Any())
                return true;

            var authSession = htmlHelper.ViewContext.HttpContext.Session["AuthSession"] as AuthSession;
            if (authSession == null || authSession.UserData == null)
                return false;

            // Administrators bypass every feature and action check.
            if (authSession.UserData.Data?.Administrador == true)
                return true;

            var permitido = false;
            // Features are OR-ed: with features A and B where only B grants "Salvar", the first
            // pass returns false, the second true, and the loop stops.
            foreach (var funcionalidade in authorizeAction.Funcionalidades)
            {
                permitido = htmlHelper.UsuarioPermitidoFuncionalidadeAcao(funcionalidade.Sigla, acoes);
                if (permitido)
                    break;
            }

            return permitido;
        }

        public static bool UsuarioPermitidoFuncionalidade(this HtmlHelper htmlHelper, string siglaFuncionalidade)
        {
            var authSession = htmlHelper.ViewContext.HttpContext.Session["AuthSession"] as AuthSession;
            if (authSession == null || authSession.UserData == null)
                return false;

            if (authSession.UserData.Data?.Administrador == true)
                return true;

            if (authSession.UserData.Permissoes == null || !authSession.UserData.Permissoes.Any())
                return false;

            // Grants only when some permission for this feature has Permitido explicitly true; a
            // null Permitido counts as denied.
            return authSession.UserData.Permissoes.Any(p =>
            {
                if (p.SiglaFuncionalidade == siglaFuncionalidade && p.Permitido.HasValue)
                    return p.Permitido.Value;
                return false;
            });
        }

        public static bool UsuarioPermitidoFuncionalidadeAcao(this HtmlHelper htmlHelper, string siglaFuncionalidade, params string[] acoes)
        {
            var authSession = htmlHelper.ViewContext.HttpContext.Session["AuthSession"] as AuthSession;
            if (authSession == null || authSession.UserData == null)
                return false;

            if (authSession.UserData.Data?.Administrador == true)
                return true;

            // An empty feature code is treated as unrestricted.
            if (string.IsNullOrEmpty(siglaFuncionalidade))
                return true;

            if (authSession.UserData.Permissoes == null || !authSession.UserData.Permissoes.Any())
                return false;

            // With no actions given, any granted permission for the feature suffices, as in
            // UsuarioPermitidoFuncionalidade.
            if (acoes == null || !acoes.Any())
            {
                return authSession.UserData.Permissoes.Any(p =>
                {
                    if (p.SiglaFuncionalidade == siglaFuncionalidade && p.Permitido.HasValue)
                        return p.Permitido.Value;
                    return false;
                });
            }

            // Otherwise a permission must match both the feature and one of the actions, with
            // Permitido true; for actions {"Incluir","Alterar"}, a granted (F, "Alterar") returns
            // true, while a granted (F, "Excluir") alone returns false.
            return authSession.UserData.Permissoes.Any(p =>
            {
                if (p.SiglaFuncionalidade == siglaFuncionalidade && acoes.Any(a => a == p.SiglaAcao) && p.Permitido.HasValue)
                    return p.Permitido.Value;
                return false;
            });
        }
    }
}
