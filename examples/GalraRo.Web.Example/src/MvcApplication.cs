/*
 * Configures the example site at startup: a Web API route whose handler is swapped for one
 * requiring session state, a global browser-check filter, a JSON value provider for MVC, and the
 * default MVC route.
 */
using System.Web;
using System.Web.Http;
using System.Web.Http.WebHost;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using GalraRo.Web.ProviderFactories;

namespace GalraRo.Web.Example
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(config => config.Routes.MapHttpRoute("api", "api/{controller}/{id}", new { id = RouteParameter.Optional }));
            ((Route)RouteTable.Routes["api"]).RouteHandler = new SessaoRouteHandler();
            GlobalFilters.Filters.Add(new BrowserCheckFilter());
            ValueProviderFactories.Factories.Add(new JsonDotNetValueProviderFactory());
            // Added after the API route, so URLs under "api/" match that route first.
            RouteTable.Routes.MapRoute("default", "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }
    }

    /// <summary>
    /// Web API requests with the session, where GalraRo.Web's token filters keep the user: ASP.NET gives a session
    /// only to handlers that ask for it.
    /// </summary>
    public class SessaoRouteHandler : IRouteHandler
    {
        public IHttpHandler GetHttpHandler(RequestContext requestContext) => new SessaoControllerHandler(requestContext.RouteData);
    }

    public class SessaoControllerHandler : HttpControllerHandler, IRequiresSessionState
    {
        public SessaoControllerHandler(RouteData routeData) : base(routeData)
        {
        }
    }
}
