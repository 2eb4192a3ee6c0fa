/*
 * Runs a controller action and, if it throws, returns an anonymous error object in place of the
 * action's value. Service faults report their own detail message and type. Domain exceptions add
 * level, data and warn and error messages. Any other exception is logged and reported by its
 * message and type name.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security.Credentials;
using GalraRo.Core.Services.Exceptions;
using Newtonsoft.Json;
using System.ServiceModel;
using System.Web;
using System.Web.Http;
using System;
using System.Net.Http.Headers;
using Common.Logging;


namespace GalraRo.Web
{
    public class ApiControllerBase : ApiController
    {
        public UserCredential UsuarioLogado
        {
            get
            {
                return HttpContext.Current.Session["User"] as UserCredential;
            }
        }

        /// <summary>
        /// Success and failure share the object return type, so callers cannot tell them apart by
        /// type alone.
        /// </summary>
        protected object GetResult(Func<object> action)
        {
            try
            {
                return action();
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
        }

        protected object HandleException(Exception ex)
        {
            if (ex is FaultException<GenericFaultException>)
            {
                var fex = ((FaultException<GenericFaultException>)ex);
                // Only the fault detail is passed on, and this branch writes no log entry.
                return new { Message = fex.Detail.Message, Type = fex.Detail.Type };
            }
            else if (ex is DomainLayerException)
            {
                var dle = ((DomainLayerException)ex);
                // Type is fixed for every subclass, while TypeFull gives the concrete class name.
                return new
                {
                    // compatibilidade
                    Message = dle.Message.Replace("\r\n", "<br>").Replace("\r", "<br>"),
                    Type = "DomainLayerException",
                    //detalhes
                    TypeFull = dle.GetType().Name,
                    DomainData = dle.DomainData,
                    Level = dle.Level.ToString(),
                    WarnMessage = dle.WarnMessage?.Replace("\r\n", "<br>")?.Replace("\r", "<br>"),
                    ErrorMessage = dle.ErrorMessage?.Replace("\r\n", "<br>")?.Replace("\r", "<br>")
                };
            }
            else
            {
                // Only this branch logs.
                LogManager.GetLogger<ControllerBase>().Error(ex);
                // The \r\n pair is replaced before a lone \r, so a Windows line break becomes a
                // single <br>; a lone \n is left as is.
                return new { Message = ex.Message.Replace("\r\n", "<br>").Replace("\r", "<br>"), Type = ex.GetType().Name };
            }

        }
    }
}
