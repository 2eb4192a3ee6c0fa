/*
 * Reads static settings from the limpezaTabelaControleIntegracao config section on each access; an
 * absent or non name/value section makes every setting false or 0.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;

namespace GalraRo.Infrastructure.CC.Core.Config
{
    public class LimpezaTabelaControleIntegracaoConfig
    {
        private static NameValueCollection Config =>
              ConfigurationManager.GetSection("limpezaTabelaControleIntegracao") is NameValueCollection customSection
               ? customSection : new NameValueCollection();

        /// <summary>
        /// Only the exact lowercase string true enables it.
        /// </summary>
        public static bool Ativo => Config["ativo"] == "true";
        /// <summary>
        /// A missing key yields 0.
        /// </summary>
        public static int NumeroDeDiasParaLimpar => Config["numeroDeDiasParaLimpar"]?.Pipe(Convert.ToInt32) ?? 0;
        public static int IntervaloDeMinutosParaExecutarJob => Config["intervaloDeMinutosParaExecutarJob"]?.Pipe(Convert.ToInt32) ?? 0;
    }
}
