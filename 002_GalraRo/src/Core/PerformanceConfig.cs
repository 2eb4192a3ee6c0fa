using System;
using System.Configuration;

namespace GalraRo.Core
{
    public static class PerformanceConfig
    {
        /// <summary>
        /// Whether each service call logs its time (appSettings "LogarTemposChamadasServicos").
        /// </summary>
        public static bool LogarTemposChamadasServicos =>
            string.Equals(ConfigurationManager.AppSettings["LogarTemposChamadasServicos"], "true", StringComparison.OrdinalIgnoreCase);
    }
}
