/*
 * Stores templates per named section in HttpContext.Items under "_name_" plus a GUID, then writes
 * every template whose key has that prefix in place. The keys share Items with HtmlExtensions: a
 * section named "script" uses the same "_script_" prefix as Script with a null prefix, so each
 * renders the other's fragments.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.WebPages;

namespace GalraRo.Web {
    /// <summary>
    /// HtmlHelpers.
    /// </summary>
    public static class HtmlHelpers {
        public static void AddToSection(this HtmlHelper helper, string sectionName, Func<object, HelperResult> template) {
            helper.ViewContext.HttpContext.Items[string.Format("_{0}_{1}", sectionName, Guid.NewGuid())] = template;
        }

        public static MvcHtmlString RenderSection(this HtmlHelper helper, string sectionName) {
            foreach (var key in helper.ViewContext.HttpContext.Items.Keys) {
                if (key.ToString().StartsWith(string.Format("_{0}_", sectionName))) {
                    var template = helper.ViewContext.HttpContext.Items[key] as Func<object, HelperResult>;
                    if (template != null) {
                        helper.ViewContext.Writer.Write(template(null));
                    }
                }
            }
            return MvcHtmlString.Empty;
        }
    }
}
