/*
 * Serializable outcome of an operation, built by three factory methods that each set Status and
 * fill only the fields that status uses.
 */
using System;

namespace GalraRo.Integracao.Fenix
{
    [Serializable]
    public class FenixWrapperMessageResponse
    {
        /// <summary>
        /// Conterá o resultado da operação, pode ser procedure, propriedade, etc.
        /// </summary>
        public Object Result { get; set; }

        public FenixWrapperMessageResponseStatus Status { get; set; }
        public String StackTrace { get; set; }
        public String ExceptionType { get; set; }
        public FenixException FenixException { get; set; }
        public String LogUsuario { get; set; }
        public String LogAviso { get; set; }
        public String LogErro { get; set; }

        /// <summary>
        /// Clears the exception fields so a success carries only Result.
        /// </summary>
        public static FenixWrapperMessageResponse Success(Object result)
        {
            FenixWrapperMessageResponse response = new FenixWrapperMessageResponse();
            response.Status = FenixWrapperMessageResponseStatus.SUCCESS;
            response.Result = result;
            response.ExceptionType = null;
            response.StackTrace = null;
            return response;
        }

        /// <summary>
        /// Stores the exception's full type name and a stack trace string, not the exception
        /// itself; Result is null and the FenixException and log fields stay unset.
        /// </summary>
        public static FenixWrapperMessageResponse Fail(Exception ex)
        {
            FenixWrapperMessageResponse response = new FenixWrapperMessageResponse();
            response.Status = FenixWrapperMessageResponseStatus.ERROR;
            response.Result = null;
            response.ExceptionType = ex.GetType().FullName;
            response.StackTrace = GalraRo.Infrastructure.CC.Core.ObterStackTraceCompleta.Obter(ex);
            return response;
        }

        /// <summary>
        /// Marks the operation as completed while carrying a FenixException; Result is null, and
        /// ExceptionType and StackTrace are left unset.
        /// </summary>
        public static FenixWrapperMessageResponse SuccessWithException(FenixException fenixException)
        {
            FenixWrapperMessageResponse response = new FenixWrapperMessageResponse();
            response.Status = FenixWrapperMessageResponseStatus.SUCCESS_WITH_EXCEPTION;
            response.Result = null;
            response.FenixException = fenixException;
            return response;
        }
    }
}
