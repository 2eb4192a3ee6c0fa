/*
 * Base MVC controller whose helpers run a delegate and turn the outcome into an ActionResult: "OK"
 * content, JSON, a partial view or a full view. Most failures go through HandleException and come
 * back as JSON describing the error, so an AJAX caller may get an error object where it expected
 * content, data or HTML. The view helpers differ: domain exceptions can still render the view with
 * the exception's DomainData. The signed-in user is read from the AuthSession entry that
 * AuthorizeAttribute stores.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security.Credentials;
using GalraRo.Core.Services.Exceptions;
using Newtonsoft.Json;
using System.ServiceModel;
using System.Web.Mvc;
using System.Web.Security;
using GalraRo.Web.Security;
using System;

using Common.Logging;
using System.Web;
using GalraRo.Core;

namespace GalraRo.Web
{
    public abstract class ControllerBase : Controller
    {
        /// <summary>
        /// Null when the session has no entry, for example before an OAuth sign-in has completed.
        /// </summary>
        public AuthSession AuthSession
        {
            get
            {
                return Session["AuthSession"] as AuthSession;
            }
        }

        public UserCredential UsuarioLogado
        {
            get
            {
                return (Session["AuthSession"] as AuthSession)?.UserData;
            }
        }

        /// <summary>
        /// Success returns the text OK, so callers tell success from failure by that text versus a
        /// JSON error object.
        /// </summary>
        public ActionResult ExecuteResult(Action action)
        {
            try
            {
                action();
                return Content("OK");
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
        }

        /// <summary>
        /// AllowGet lets GET requests receive the JSON, which MVC otherwise refuses.
        /// </summary>
        public ActionResult GetJsonResult<T>(Func<T> action)
        {
            try
            {
                return new JsonResult()
                {
                    Data = action(),
                    JsonRequestBehavior = JsonRequestBehavior.AllowGet
                };
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
        }

        /// <summary>
        /// The action runs only for its side effects, such as filling ViewBag; the view gets no
        /// model.
        /// </summary>
        public ActionResult GetPartialViewResult(string viewName, Action action = null)
        {
            try
            {
                if (action != null)
                {
                    action();
                }
                return PartialView(viewName);
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
        }

        public ActionResult GetPartialViewResult<T>(string viewName, Func<T> action)
        {
            try
            {
                T dados = action();
                return PartialView(viewName, dados);
            }
            catch (DomainLayerException ex)
            {
                // Only Warn-level domain exceptions still render the partial, with the exception's
                // DomainData as the model; any other level becomes JSON.
                if (ex.Level == ErrorLevel.Warn)
                {
                    return PartialView(viewName, ex.DomainData);
                }
                return HandleException(ex);
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
        }

        /// <summary>
        /// Never returns JSON: each failure re-renders the full view with a ModelState error.
        /// </summary>
        public ActionResult GetViewResult<T>(string viewName, Func<T> action)
        {
            try
            {
                T dados = action();
                return View(viewName, dados);
            }
            catch (DomainLayerException ex)
            {
                // A domain exception of any level is shown as a Warn entry with its message.
                ModelState.AddModelError("Warn", ex.Message);
                return View(viewName, ex.DomainData);
            }
            catch (Exception ex)
            {
                // The exception's own message is neither shown nor logged, and the view renders
                // without a model.
                ModelState.AddModelError("Error", "Ocorreu um problema com a requisição, por favor tente novamente.");
                return View(viewName);
            }
        }

        /// <summary>
        /// Util para realizar retorno do tipo: return this.GetResult(() => (optionalCondition) ? RedirectToAction("ObterContrato", new { id = id }) : (ActionResult)PartialView(ViewAlterarContrato));
        /// </summary>
        public ActionResult GetResult<T>(Func<T> action) where T : ActionResult
        {
            try
            {
                // An error result is a JsonResult, which is also an ActionResult, so both paths
                // satisfy the return type.
                return action();
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
        }

        /// <summary>
        /// ActionName renames this overload so MVC does not see two actions called GetRouteUrl.
        /// </summary>
        [HttpPost]
        [ActionName("GetRouteUrlWithId")]
        public ActionResult GetRouteUrl(string routeName, string id)
        {
            return this.Content(Url.RouteUrl(routeName, new System.Web.Routing.RouteValueDictionary { { "id", id } }));
        }

        [HttpPost]
        public ActionResult GetRouteUrl(string routeName)
        {
            return this.Content(Url.RouteUrl(routeName));
        }

        [HttpPost]
        public ActionResult GetUrl(string actionName, string controllerName)
        {
            // Passing the request scheme makes Url.Action return an absolute URL instead of a
            // relative path.
            return this.Content(Url.Action(actionName, controllerName, null, this.Request.Url.Scheme));
        }

        /// <summary>
        /// Maps exceptions the same way as ApiControllerBase.HandleException, but wraps the object
        /// in a JsonResult that allows GET.
        /// </summary>
        public ActionResult HandleException(Exception ex)
        {
            if (ex is FaultException<GenericFaultException>)
            {
                var fex = ((FaultException<GenericFaultException>)ex);
                return new JsonResult()
                {
                    Data = new
                    {
                        Message = fex.Detail.Message,
                        Type = fex.Detail.Type
                    },
                    JsonRequestBehavior = JsonRequestBehavior.AllowGet
                };
            }
            else if (ex is DomainLayerException)
            {
                var dle = ((DomainLayerException)ex);
                return new JsonResult()
                {
                    Data = new
                    {
                        // compatibilidade
                        Message = dle.Message?.Replace("\r\n", "<br>")?.Replace("\r", "<br>"),
                        Type = "DomainLayerException",
                        //detalhes
                        TypeFull = dle.GetType().Name,
                        DomainData = dle.DomainData,
                        Level = dle.Level.ToString(),
                        WarnMessage = dle.WarnMessage?.Replace("\r\n", "<br>")?.Replace("\r", "<br>"),
                        ErrorMessage = dle.ErrorMessage?.Replace("\r\n", "<br>")?.Replace("\r", "<br>")
                    },
                    JsonRequestBehavior = JsonRequestBehavior.AllowGet
                };
            }
            else
            {
                // Only unexpected exceptions are logged; fault and domain exceptions come back
                // without a log entry.
                LogManager.GetLogger<ControllerBase>().Error(ex);
                return new JsonResult()
                {
                    Data = new { Message = ex.Message.Replace("\r\n", "<br>").Replace("\r", "<br>"), Type = ex.GetType().Name },
                    JsonRequestBehavior = JsonRequestBehavior.AllowGet
                };
            }
        }

        /// <summary>
        /// Public wrapper so PartialView can be called from outside the controller.
        /// </summary>
        public PartialViewResult RenderPartial(string name)
        {
            return PartialView(name);
        }
    }
}
