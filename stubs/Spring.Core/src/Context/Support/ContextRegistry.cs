// Stands in for Spring.NET's ContextRegistry and ContextHandler (Spring.Context.Support): the one application
// context of the process, built from the <spring><context><resource uri="..."/></context></spring> config section.
using System.Configuration;
using System.Linq;
using System.Xml;
using Spring.Objects;

namespace Spring.Context.Support
{
    public static class ContextRegistry
    {
        public const string ContextSectionName = "spring/context";

        public static IApplicationContext GetContext() =>
            ConfigurationManager.GetSection(ContextSectionName) as IApplicationContext
            ?? throw new ObjectsException($"No <{ContextSectionName}> section in the configuration file");
    }

    /// <summary>Config section handler: the section's value is the context (the configuration system keeps it, so it is built once).</summary>
    public class ContextHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section) =>
            new XmlApplicationContext(section.ChildNodes.OfType<XmlElement>()
                                             .Where(e => e.LocalName == "resource")
                                             .Select(e => e.GetAttribute("uri"))
                                             .ToArray());
    }
}
