using System;
using GalraRo.Infrastructure.CC.Core;

namespace GalraRo.Core.Logging
{
    public static class LogHelper
    {
        /// <summary>
        /// Writes an error to the log under the name of T, with the full stack of ex when given.
        /// </summary>
        public static void Error<T>(string message, Exception ex = null) =>
            new LogMU(typeof(T).Name).Error(ex == null ? message : $"{message} {ObterStackTraceCompleta.Obter(ex)}");
    }
}
