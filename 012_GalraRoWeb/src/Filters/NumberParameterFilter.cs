/*
 * Action filter that fills double and decimal action parameters, nullable or not, that the model
 * binder left null. It reflects over the action method's parameters, looks up a posted value under
 * each parameter's name, strips every dot from it and converts it, writing only into the action's
 * parameter dictionary.
 */
namespace GalraRo.Web.Filters
{
    using GalraRo.Core;
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;

    public class NumberParameterFilter : FilterAttribute, IActionFilter
    {
        #region IActionFilter Members

        public void OnActionExecuted(ActionExecutedContext filterContext) { }
        
        public void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // get the action descriptor. if we can't get it, just return
            var actionDescriptor = filterContext.ActionDescriptor as ReflectedActionDescriptor;
            // Without a reflected descriptor there is no MethodInfo to read parameter types from,
            // so the filter does nothing.
            if (actionDescriptor == null)
                return;

            // The query is deferred, so both the Any check and the foreach run it and look up the
            // posted values again.
            var parameters = actionDescriptor.MethodInfo.GetParameters()
                                .Where(p => p.ParameterType == typeof(double) ||
                                            p.ParameterType == typeof(double?) ||
                                            p.ParameterType == typeof(decimal) ||
                                            p.ParameterType == typeof(decimal?))
                                .Select(p => new {
                                    p.Name,
                                    p.ParameterType,
                                    Value = WebHelper.GetPostData(filterContext.HttpContext, p.Name)
                                })
                                .Where(p => p.Value != null);

            // didn't find a parameter of the correct name or type so just exit
            if (!parameters.Any())
                return;

            foreach (var p in parameters)
            {
                // Values the binder already produced are left untouched; for the rest, a posted
                // "1.250" reaches the converter as "1250" because dots are removed first.
                if (filterContext.ActionParameters[p.Name] == null)
                {
                    // convert the raw string data into something the model binder can understand
                    if (p.ParameterType == typeof(double) || p.ParameterType == typeof(double?))
                        filterContext.ActionParameters[p.Name] = p.Value.Replace(".", string.Empty).ToDouble();
                    else if (p.ParameterType == typeof(decimal) || p.ParameterType == typeof(decimal?))
                        filterContext.ActionParameters[p.Name] = p.Value.Replace(".", string.Empty).ToDecimal();
                }
            }
        }
        #endregion
    }
}
