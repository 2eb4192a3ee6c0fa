/*
 * Action filter that redirects browsers not listed as supported to the BrowserNaoSuportado page.
 * The list comes from the browsers key of the supportedBrowsers config section, as Name|MinMajor
 * entries separated by semicolons. Mobile devices, browsers reported as Unknown, and a missing or
 * empty list all pass. The target page itself is exempt and receives the section's description in
 * ViewBag.
 */
using GalraRo.Core;
using System;
using System.Configuration;
using System.Web;
using System.Web.Mvc;
using Common.Logging;

namespace GalraRo.Web
{
    public class BrowserCheckFilter : ActionFilterAttribute
    {
        public bool BrowserSuportado(HttpBrowserCapabilitiesBase browserCapabilities)
        {
            // These requests pass without logging or reading config.
            if (browserCapabilities.Browser == "Unknown")
                return true;

            LogManager.GetLogger(GetType()).Info($"Browser Version: {browserCapabilities.MajorVersion}");

            var supportedBrowsers = ConfigurationManager.GetSection("supportedBrowsers") as System.Collections.Specialized.NameValueCollection;

            if (supportedBrowsers == null)
                return true;

            if (string.IsNullOrEmpty(supportedBrowsers["browsers"]))
                return true;

            // Example: "Chrome|50;Firefox" accepts Chrome 50 or later and any Firefox version;
            // Edge matches no entry and falls through to false.
            var supportedBrowsersArray = supportedBrowsers["browsers"].Split(';');
            foreach (var supportedBrowser in supportedBrowsersArray)
            {
                var browserInfo = supportedBrowser.Split('|');
                if (browserInfo[0] == browserCapabilities.Browser)
                {
                    // A listed name with no minimum accepts every version.
                    if (browserInfo.Length < 2)
                    {
                        return true;
                    }
                    // A name listed twice is tried in turn, so "Chrome|60;Chrome|50" still accepts
                    // Chrome 55.
                    var majorVersion = browserInfo[1].ToInt32();
                    if (browserCapabilities.MajorVersion >= majorVersion)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool BrowserSuportado(ActionExecutingContext filterContext)
        {
            var browserCapabilities = filterContext.HttpContext.Request.Browser;

            // Mobile devices skip the list entirely.
            return browserCapabilities.IsMobileDevice || BrowserSuportado(browserCapabilities);
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Without this exemption, an unsupported browser would be redirected to this page
            // again and again.
            var estouIndo_ParaPagina_QueAnunciaQueOBrowserNaoeSuportado = filterContext.ActionDescriptor.ActionName == "BrowserNaoSuportado";

            if (estouIndo_ParaPagina_QueAnunciaQueOBrowserNaoeSuportado || BrowserSuportado(filterContext))
            {
                if (estouIndo_ParaPagina_QueAnunciaQueOBrowserNaoeSuportado)
                {
                    var supportedBrowsers = ConfigurationManager.GetSection("supportedBrowsers") as System.Collections.Specialized.NameValueCollection;

                    if (supportedBrowsers != null && !string.IsNullOrEmpty(supportedBrowsers["description"]))
                    {
                        filterContext.Controller.ViewBag.BrowsersSuportados = supportedBrowsers["description"];
                    }
                }

                base.OnActionExecuting(filterContext);
            }
            else
            {
                // This fixed path must route to the BrowserNaoSuportado action exempted above.
                filterContext.HttpContext.Response.Redirect("~/Comum/BrowserNaoSuportado/");
            }
        }
    }
}
