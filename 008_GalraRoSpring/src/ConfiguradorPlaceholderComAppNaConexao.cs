/*
 * Extends Spring.NET's property placeholder configurer so that placeholders whose key, once
 * trimmed, starts with "connectionString" (ignoring case) have their resolved value passed through
 * AppNameConexao.Aplicar. All other placeholders keep the base resolution unchanged.
 */
using System;
using GalraRo.Core;
using Spring.Objects.Factory.Config;
using System.Collections.Specialized;

namespace GalraRo.Spring
{

    public class ConfiguradorPlaceholderComAppNaConexao : PropertyPlaceholderConfigurer
    {
        protected override string ResolvePlaceholder(string placeholder, NameValueCollection props)
        {
            return _AplicarSeForStringDeConexao(
                placeholder,
                base.ResolvePlaceholder(placeholder, props));
        }

        /// <summary>
        /// This overload gets the same rewrite as the two-argument one.
        /// </summary>
        protected override string ResolvePlaceholder(
            string placeholder,
            NameValueCollection props,
            EnvironmentVariableMode mode)
        {
            return _AplicarSeForStringDeConexao(
                placeholder,
                base.ResolvePlaceholder(placeholder, props, mode));
        }

        private static string _AplicarSeForStringDeConexao(
            string placeholder,
            string valorResolvido)
        {
            return _EhChaveDeStringDeConexao(placeholder)
                ? AppNameConexao.Aplicar(valorResolvido)
                : valorResolvido;
        }

        private static bool _EhChaveDeStringDeConexao(string placeholder)
        {
            // A null key never matches. " ConnectionStringMain" matches after trimming, while
            // "dbConnectionString" does not, because only a prefix counts.
            return placeholder != null
                && placeholder.Trim().StartsWith(
                    "connectionString",
                    StringComparison.OrdinalIgnoreCase);
        }
    }
}
