// Stand-in for Web API CORS (System.Web.Http.Cors): config.EnableCors() switches CORS on, and an action marked
// [EnableCors] answers a cross-origin request (one with an Origin header) with Access-Control-Allow-Origin.
using System.Linq;
using System.Web.Http.Cors;
using System.Web.Http.Filters;

namespace System.Web.Http
{
    public static class CorsHttpConfigurationExtensions
    {
        public static void EnableCors(this HttpConfiguration httpConfiguration)
        {
            httpConfiguration.Properties[typeof(EnableCorsAttribute)] = true;
        }
    }
}

namespace System.Web.Http.Cors
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class EnableCorsAttribute : ActionFilterAttribute
    {
        private readonly string[] _origins;

        /// <summary>
        /// The headers and methods arguments are ignored and only Access-Control-Allow-Origin is
        /// ever set, so preflight requests get no Allow-Headers or Allow-Methods, unlike Web API
        /// CORS.
        /// </summary>
        public EnableCorsAttribute(string origins, string headers, string methods)
        {
            _origins = origins.Split(',').Select(origin => origin.Trim()).ToArray();
        }

        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            var request = actionExecutedContext.Request;
            var response = actionExecutedContext.Response;
            if (response == null || !actionExecutedContext.ActionContext.ControllerContext.Configuration.Properties.ContainsKey(typeof(EnableCorsAttribute))
                || !request.Headers.TryGetValues("Origin", out var values))
                return;

            var origin = values.First();
            if (_origins.Contains("*"))
                response.Headers.Add("Access-Control-Allow-Origin", "*");
            else if (_origins.Contains(origin, StringComparer.OrdinalIgnoreCase))
                response.Headers.Add("Access-Control-Allow-Origin", origin);
        }
    }
}
