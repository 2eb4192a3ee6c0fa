/*
 * Sets ViewBag.RenderScripts before each result executes, taking the renderScripts flag from route
 * values first, then from a non-empty query string value, and finally from the form.
 */
namespace GalraRo.Web.Filters
{
    using GalraRo.Core;
    using System.Web;
    using System.Web.Mvc;

    public class RenderScriptsFilter : ActionFilterAttribute
    {
        public override void OnResultExecuting(ResultExecutingContext filterContext)
        {
            // A missing or empty form value counts as true, so scripts render unless some source
            // turns them off.
            var renderScripts = filterContext.RouteData.Values.ContainsKey("renderScripts") ? filterContext.RouteData.Values["renderScripts"].ToBoolean() :
                                !string.IsNullOrEmpty(filterContext.HttpContext.Request.QueryString["renderScripts"]) ? filterContext.HttpContext.Request.QueryString["renderScripts"].ToBoolean() :
                                string.IsNullOrEmpty(filterContext.HttpContext.Request.Form["renderScripts"]) || filterContext.HttpContext.Request.Form["renderScripts"].ToBoolean();

            filterContext.Controller.ViewBag.RenderScripts = renderScripts;

            base.OnResultExecuting(filterContext);
        }
    }
}
