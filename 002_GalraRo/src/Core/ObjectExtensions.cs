using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace GalraRo.Core
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The first attribute of T on the type, or null.
        /// </summary>
        public static T GetAttribute<T>(this Type type) where T : Attribute =>
            (T)Attribute.GetCustomAttributes(type, typeof(T)).FirstOrDefault();

        /// <summary>
        /// An IEnumerable other than text.
        /// </summary>
        public static bool IsCollection(this object value) => value is IEnumerable && !(value is string);

        public static bool HasItems(this IEnumerable source) => source != null && source.GetEnumerator().MoveNext();

        /// <summary>
        /// Binary serialization of a [Serializable] object, and back.
        /// </summary>
        public static byte[] ToByteArray(this object value)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, value);
                return stream.ToArray();
            }
        }

        public static T FromByteArrayToObject<T>(this byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
                return (T)new BinaryFormatter().Deserialize(stream);
        }
    }
}
