// Stands in for Spring.NET's XmlApplicationContext (Spring.Context.Support): one container read from objects XML
// resources (file://, plain path or assembly:// uris), publishing messages through its "messageSource" object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Spring.Objects;
using Spring.Objects.Factory.Support;

namespace Spring.Context.Support
{
    public class XmlApplicationContext : IApplicationContext
    {
        public const string MessageSourceObjectName = "messageSource";

        public XmlApplicationContext(params string[] configurationLocations)
        {
            foreach (var location in configurationLocations)
                using (var stream = OpenResource(location))
                    XmlObjectDefinitionReader.LoadDefinitions(ObjectFactory, XDocument.Load(stream).Root);
            ObjectFactory.PreInstantiateSingletons();
        }

        public DefaultListableObjectFactory ObjectFactory { get; } = new DefaultListableObjectFactory();

        private static Stream OpenResource(string uri)
        {
            if (uri.StartsWith("assembly://"))
            {
                var parts = uri.Substring("assembly://".Length).Split(new[] { '/' }, 3);
                return Assembly.Load(parts[0]).GetManifestResourceStream(parts[1] + "." + parts[2])
                       ?? throw new ObjectsException($"Resource {uri} not found");
            }
            var path = uri.StartsWith("file://") ? uri.Substring("file://".Length) : uri.TrimStart('~');
            return File.OpenRead(Path.IsPathRooted(path) ? path : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/')));
        }

        public string GetMessage(string name) =>
            ObjectFactory.ContainsObject(MessageSourceObjectName) && ObjectFactory.GetObject(MessageSourceObjectName) is IMessageSource source
                ? source.GetMessage(name)
                : throw new ObjectsException($"No message '{name}': no {MessageSourceObjectName} object");

        public bool ContainsObject(string name) => ObjectFactory.ContainsObject(name);
        public object GetObject(string name) => ObjectFactory.GetObject(name);
        public object GetObject(string name, object[] arguments) => ObjectFactory.GetObject(name, arguments);
        public Type GetType(string name) => ObjectFactory.GetType(name);
        public IList<string> GetObjectDefinitionNames() => ObjectFactory.GetObjectDefinitionNames();
        public IList<string> GetObjectNamesForType(Type type) => ObjectFactory.GetObjectNamesForType(type);
        public void Dispose() => ObjectFactory.Dispose();
    }
}
