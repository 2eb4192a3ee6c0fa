/*
 * Lets views register Razor template fragments during rendering and write them out later in the
 * same request. Registration stores each delegate in HttpContext.Items under a prefix plus a new
 * GUID, so fragments never overwrite each other. Rendering walks Items and invokes every delegate
 * whose key starts with the prefix, so a fragment must be registered before its render call runs.
 * There are also helpers for embedding JSON and a fixed message placeholder div.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.WebPages;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalraRo.Web {
    public static class HtmlExtensions {
        public static MvcHtmlString BodyHtml(this HtmlHelper htmlHelper, Func<object, HelperResult> template,
                                             string prefix = null) {
            // For prefix "main" the key prefix is "main_bodyhtml_". A null prefix gives
            // "_bodyhtml_", because string.Format writes null as empty.
            return Template(htmlHelper, template, string.Format("{0}_bodyhtml_", prefix));
        }

        public static IHtmlString RenderBodyHtmls(this HtmlHelper htmlHelper, string prefix = null) {
            return RenderTemplates(htmlHelper, string.Format("{0}_bodyhtml_", prefix));
        }

        public static IHtmlString RenderScripts(this HtmlHelper htmlHelper, string prefix = null) {
            return RenderTemplates(htmlHelper, string.Format("{0}_script_", prefix));
        }

        public static IHtmlString RenderTemplate(this HtmlHelper htmlHelper,
                                                 Func<object, HelperResult> template) {
            if (template == null)
                return MvcHtmlString.Empty;

            // Writes straight to the view's writer and returns an empty string, so the output
            // appears where the helper is called and not through its return value.
            htmlHelper.ViewContext.Writer.Write(template(null));
            return MvcHtmlString.Empty;
        }

        public static IHtmlString RenderTemplates(this HtmlHelper htmlHelper, string prefix) {
            foreach (object key in htmlHelper.ViewContext.HttpContext.Items.Keys) {
                // A null or empty prefix matches every key, so any template delegate in Items is
                // rendered. The order follows the enumeration of Items and not necessarily the
                // order of registration.
                if (string.IsNullOrEmpty(prefix) || key.ToString().StartsWith(prefix)) {
                    // Values under matching keys that are not template delegates fail the as cast
                    // and are skipped.
                    var template = htmlHelper.ViewContext.HttpContext.Items[key] as Func<object, HelperResult>;
                    if (template != null) {
                        htmlHelper.ViewContext.Writer.Write(template(null));
                    }
                }
            }
            return MvcHtmlString.Empty;
        }

        public static MvcHtmlString Script(this HtmlHelper htmlHelper, Func<object, HelperResult> template,
                                           string prefix = null) {
            return Template(htmlHelper, template, string.Format("{0}_script_", prefix));
        }

        public static MvcHtmlString Template(this HtmlHelper htmlHelper, Func<object, HelperResult> template,
                                             string prefix) {
            htmlHelper.ViewContext.HttpContext.Items[string.Format("{0}{1}", prefix, Guid.NewGuid())] = template;
            return MvcHtmlString.Empty;
        }

        public static IHtmlString ToJson(this HtmlHelper htmlHelper, object instance) {
            var isoDateTimeConverter = new IsoDateTimeConverter();
            // Dates are written as ISO 8601 strings, and Raw emits the JSON without HTML encoding.
            return htmlHelper.Raw(JsonConvert.SerializeObject(instance, isoDateTimeConverter));
        }

        public static MvcHtmlString ValidationCritica(this HtmlHelper htmlHelper) {
            return new MvcHtmlString("<div id=\"mensagem\" class=\"none\"></div>");
        }
    }
}
