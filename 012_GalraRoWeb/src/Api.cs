/*
 * Wraps an action's outcome in a Result<T> envelope: on success the value goes into Data, and on
 * any exception the error is logged and its message returned in Error.UserMessage with HasError
 * set. UsuarioLogado reads the "User" session entry.
 */
using System;
using System.Web;
using System.Web.Http;
using Common.Logging;
using GalraRo.Core.Security.Credentials;

namespace GalraRo.Web
{
    public class Api : ApiController
    {
        public UserCredential UsuarioLogado => HttpContext.Current.Session["User"] as UserCredential;

        public static Result<T> GetResult<T>(Func<object> action)
        {
            try
            {
                return new Result<T>
                {
                    HasError = false,
                    Data = (dynamic)action(),
                    Error = null
                };
            }
            catch (Exception ex)
            {
                LogManager.GetLogger<ControllerBase>().Error(ex);
                return new Result<T>
                {
                    HasError = true,
                    Data = default(T),
                    Error = new Error { UserMessage = ex.Message }
                };
            }
        }
    }

    public class Result<T>
    {
        public bool HasError { get; set; }
        public T Data { get; set; }
        public Error Error { get; set; }
    }

    public class Error
    {
        public string UserMessage { get; set; }
    }
}
