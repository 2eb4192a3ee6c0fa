using System;
using GalraRo.Infrastructure.CC.Core;

namespace GalraRo.Core.Logging
{
    public static class LogHelper
    {
        /// <summary>
        /// Whether the SQL the program runs is written to the log (switched by the Sistema
        /// repository).
        /// </summary>
        public static bool GravarLogSql { get; set; }

        /// <summary>
        /// Writes an error to the log under the name of T, with the full stack of ex when given.
        /// </summary>
        public static void Error<T>(string message, Exception ex = null) =>
            new LogMU(typeof(T).Name).Error(ex == null ? message : $"{message} {ObterStackTraceCompleta.Obter(ex)}");

        /// <summary>
        /// Writes a time measure under the name of T when service times are being logged
        /// (PerformanceConfig) or when forcar asks for it.
        /// </summary>
        public static void Performance<T>(string message, bool forcar = false)
        {
            if (forcar || PerformanceConfig.LogarTemposChamadasServicos)
                new LogMU(typeof(T).Name).Performance(message);
        }
    }
}
