// Stands in for Spring.NET's object definitions and their XML reader (Spring.Objects.Factory.Support/Xml):
// the <objects> file format described in .coord/spring-xml-format.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Spring.Objects.Factory.Support
{
    public class ObjectDefinition
    {
        public string Name { get; set; }
        public string TypeName { get; set; }
        public bool IsSingleton { get; set; } = true;
        public bool IsLazyInit { get; set; }
        public string InitMethod { get; set; }
        public List<ConstructorArg> ConstructorArgs { get; } = new List<ConstructorArg>();
        public List<KeyValuePair<string, object>> Properties { get; } = new List<KeyValuePair<string, object>>();

        private Type _type;
        public Type ObjectType => _type ?? (_type = TypeResolver.Resolve(TypeName));
    }

    public class ConstructorArg
    {
        public int? Index { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }
    }

    /// <summary>A literal from the XML; mutable so that placeholders can be replaced in place.</summary>
    public class TextValue { public string Text { get; set; } }
    public class RefValue { public string Name { get; set; } }
    public class ListValue : List<object> { }
    public class DictionaryValue : List<KeyValuePair<object, object>> { }

    public static class TypeResolver
    {
        public static Type Resolve(string typeName)
        {
            var type = Type.GetType(typeName, false)
                       ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName, false)).FirstOrDefault(t => t != null);
            if (type == null && typeName.Contains(","))
            {
                var comma = typeName.IndexOf(',');
                type = System.Reflection.Assembly.Load(typeName.Substring(comma + 1).Trim()).GetType(typeName.Substring(0, comma).Trim(), false);
            }
            return type ?? throw new ObjectsException($"Type '{typeName}' not found");
        }
    }

    /// <summary>Reads &lt;objects&gt; XML into definitions of a factory.</summary>
    public static class XmlObjectDefinitionReader
    {
        public static void LoadDefinitions(DefaultListableObjectFactory factory, XElement root)
        {
            var defaultLazy = (string)root.Attribute("default-lazy-init") == "true";
            var anonymous = 0;
            // Only object and alias children are read; any other top-level element, such as import
            // or description, is skipped without error, whereas Spring.NET's reader loads the
            // resources that import elements name.
            foreach (var element in root.Elements())
            {
                switch (element.Name.LocalName)
                {
                    case "object":
                        var definition = ReadObject(element);
                        definition.IsLazyInit = element.Attribute("lazy-init") != null ? (string)element.Attribute("lazy-init") == "true" : defaultLazy;
                        definition.Name = definition.Name ?? $"{definition.TypeName}#{anonymous++}";
                        factory.RegisterObjectDefinition(definition.Name, definition);
                        break;
                    case "alias":
                        factory.RegisterAlias((string)element.Attribute("name"), (string)element.Attribute("alias"));
                        break;
                }
            }
        }

        private static ObjectDefinition ReadObject(XElement element)
        {
            var definition = new ObjectDefinition
            {
                Name = (string)element.Attribute("id") ?? (string)element.Attribute("name"),
                TypeName = (string)element.Attribute("type"),
                IsSingleton = (string)element.Attribute("singleton") != "false",
                InitMethod = (string)element.Attribute("init-method")
            };
            foreach (var child in element.Elements())
            {
                if (child.Name.LocalName == "constructor-arg")
                    definition.ConstructorArgs.Add(new ConstructorArg
                    {
                        Index = child.Attribute("index") != null ? (int?)(int)child.Attribute("index") : null,
                        Name = (string)child.Attribute("name"),
                        Value = ReadValue(child)
                    });
                else if (child.Name.LocalName == "property")
                    definition.Properties.Add(new KeyValuePair<string, object>((string)child.Attribute("name"), ReadValue(child)));
            }
            return definition;
        }

        /// <summary>The value of a property, constructor-arg or entry: value=/ref= attributes or one child element.</summary>
        private static object ReadValue(XElement element)
        {
            if (element.Attribute("value") != null) return new TextValue { Text = (string)element.Attribute("value") };
            if (element.Attribute("ref") != null) return new RefValue { Name = (string)element.Attribute("ref") };
            var child = element.Elements().FirstOrDefault();
            return child == null ? new TextValue { Text = element.Value } : ReadElement(child);
        }

        private static object ReadElement(XElement element)
        {
            switch (element.Name.LocalName)
            {
                case "value": return new TextValue { Text = element.Value };
                case "ref": return new RefValue { Name = (string)element.Attribute("object") ?? (string)element.Attribute("local") };
                case "null": return null;
                case "object": return ReadObject(element);
                case "list":
                    var list = new ListValue();
                    list.AddRange(element.Elements().Select(ReadElement));
                    return list;
                case "dictionary":
                case "name-values":
                    var dictionary = new DictionaryValue();
                    dictionary.AddRange(element.Elements().Select(e => new KeyValuePair<object, object>(
                        new TextValue { Text = (string)e.Attribute("key") },
                        ReadValue(e))));
                    return dictionary;
                // Any other value element throws here, so set or expression values, which
                // Spring.NET's reader accepts, fail in this stub.
                default: throw new ObjectsException($"Unknown element <{element.Name.LocalName}> in objects XML");
            }
        }
    }
}
