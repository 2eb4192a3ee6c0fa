/*
 * Turns a JSON request body into an MVC value provider using Json.NET. GetValueProvider
 * deserializes the body into ExpandoObject graphs, and AddToBackingStore flattens them recursively
 * into a case-insensitive dictionary whose keys follow model-binding naming, such as
 * items[0].name, which DictionaryValueProvider then serves with the current culture.
 */
namespace GalraRo.Web.ProviderFactories
{
    using GalraRo.Core;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Globalization;
    using System.IO;
    using System.Web.Mvc;

    public class JsonDotNetValueProviderFactory : ValueProviderFactory
    {
        /// <summary>
        /// Nested objects extend the prefix with .name and lists with [i]; only leaves are stored,
        /// so a root object {a:{b:1}} yields the key a.b.
        /// </summary>
        private static void AddToBackingStore(Dictionary<string, object> backingStore, string prefix, object value)
        {
            var dictionary = value as IDictionary<string, object>;
            if (dictionary != null)
            {
                foreach (var item in dictionary)
                    AddToBackingStore(backingStore, MakePropertyKey(prefix, item.Key), item.Value);
                return;
            }

            var ilist = value as IList;
            if (ilist != null)
            {
                for (var i = 0; i < ilist.Count; i++)
                    AddToBackingStore(backingStore, MakeArrayKey(prefix, i), ilist[i]);
                return;
            }

            if (value != null)
            {
                var val = value.ToString();
                try
                {
                    if (val.Contains(".") && val.Contains(",") && val.ToDouble() > 0)
                        value = val.ToDouble();
                }
                catch { }   
            }
            backingStore[prefix] = value;
        }

        public override IValueProvider GetValueProvider(ControllerContext controllerContext)
        {
            if (controllerContext == null)
                throw new ArgumentNullException("controllerContext");

            // Non-JSON requests return null so other value provider factories can supply values.
            if (!controllerContext.HttpContext.Request.ContentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
                return null;

            var reader = new JsonTextReader(new StreamReader(controllerContext.HttpContext.Request.InputStream));
            // An empty body yields no provider.
            if (!reader.Read())
                return null;

            var jsonSerializer = new JsonSerializer();
            jsonSerializer.Converters.Add(new ExpandoObjectConverter());

            // The first token decides the root shape: an array becomes a list of expandos,
            // anything else a single expando.
            var value = reader.TokenType != JsonToken.StartArray ?
                (object)jsonSerializer.Deserialize<ExpandoObject>(reader) :
                (object)jsonSerializer.Deserialize<List<ExpandoObject>>(reader);

            var backingStore = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // The empty prefix makes top-level properties bare keys and root array items [0], [1]
            // and so on.
            AddToBackingStore(backingStore, String.Empty, value);

            return new DictionaryValueProvider<object>(backingStore, CultureInfo.CurrentCulture);
        }

        private static string MakeArrayKey(string prefix, int index)
        {
            return prefix + "[" + index.ToString(CultureInfo.InvariantCulture) + "]";
        }

        private static string MakePropertyKey(string prefix, string propertyName)
        {
            return (String.IsNullOrEmpty(prefix)) ? propertyName : prefix + "." + propertyName;
        }
    }
}
