// Stands in for Spring.NET's PropertyPlaceholderConfigurer (Spring.Objects.Factory.Config): replaces ${key} in the
// literals of the objects XML with values from NameValue config sections (appSettings) or environment variables.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Text.RegularExpressions;
using Spring.Objects.Factory.Support;

namespace Spring.Objects.Factory.Config
{
    public enum EnvironmentVariableMode { Never, Fallback, Override }

    public class PropertyPlaceholderConfigurer : IObjectFactoryPostProcessor
    {
        public string[] ConfigSections { get; set; }
        public EnvironmentVariableMode EnvironmentVariableMode { get; set; } = EnvironmentVariableMode.Fallback;
        public bool IgnoreUnresolvablePlaceholders { get; set; }

        public void PostProcessObjectFactory(DefaultListableObjectFactory factory)
        {
            var props = new NameValueCollection();
            // Only the named config sections supply values here; Spring.NET's configurer can also
            // read properties from the resources given in its Location or Locations.
            foreach (var section in ConfigSections ?? new string[0])
                props.Add(ConfigurationManager.GetSection(section) as NameValueCollection
                          ?? throw new ObjectsException($"Config section '{section}' is not a name/value section"));
            factory.ReplaceTexts(text => Regex.Replace(text, @"\$\{([^}]+)\}", m =>
                ResolvePlaceholder(m.Groups[1].Value, props, EnvironmentVariableMode)
                ?? (IgnoreUnresolvablePlaceholders ? m.Value : throw new ObjectsException($"Could not resolve placeholder '{m.Value}'"))));
        }

        protected virtual string ResolvePlaceholder(string placeholder, NameValueCollection props) => props[placeholder];

        protected virtual string ResolvePlaceholder(string placeholder, NameValueCollection props, EnvironmentVariableMode mode)
        {
            var environment = mode == EnvironmentVariableMode.Never ? null : Environment.GetEnvironmentVariable(placeholder);
            return mode == EnvironmentVariableMode.Override && environment != null ? environment : props[placeholder] ?? environment;
        }
    }
}
