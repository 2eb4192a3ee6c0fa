using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using GalraRo.Web.ProviderFactories;

namespace GalraRo.Web.Example
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(config => config.Routes.MapHttpRoute("api", "api/{controller}/{id}", new { id = RouteParameter.Optional }));
            GlobalFilters.Filters.Add(new BrowserCheckFilter());
            ValueProviderFactories.Factories.Add(new JsonDotNetValueProviderFactory());
            RouteTable.Routes.MapRoute("default", "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }
    }
}
