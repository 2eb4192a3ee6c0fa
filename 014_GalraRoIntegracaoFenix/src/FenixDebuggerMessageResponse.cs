/*
 * Serializable reply from the debugger process: either success with the started process id, or an
 * error carrying the exception's type name and full stack trace as text rather than the exception
 * object.
 */
using System;

namespace GalraRo.Integracao.Fenix
{
    [Serializable]
    public class FenixDebuggerMessageResponse
    {
        public FenixDebuggerMessageResponseStatus Status { get; set; }
        public int? ProcessId { get; set; }
        public string StackTrace { get; set; }
        public string ExceptionType { get; set; }

        public static FenixDebuggerMessageResponse Success(int processId)
        {
            return new FenixDebuggerMessageResponse
            {
                Status = FenixDebuggerMessageResponseStatus.SUCCESS,
                ProcessId = processId,
                ExceptionType = null,
                StackTrace = null
            };
        }

        /// <summary>
        /// ProcessId stays null on failure, so callers must check Status before reading
        /// ProcessId.Value.
        /// </summary>
        public static FenixDebuggerMessageResponse Fail(Exception ex)
        {
            return new FenixDebuggerMessageResponse
            {
                Status = FenixDebuggerMessageResponseStatus.ERROR,
                ProcessId = null,
                ExceptionType = ex.GetType().FullName,
                StackTrace = GalraRo.Infrastructure.CC.Core.ObterStackTraceCompleta.Obter(ex)
            };
        }
    }
}
