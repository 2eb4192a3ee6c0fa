using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace GalraRo.Core
{
    /// <summary>
    /// Conversions of loose values (config text, boxed numbers, cells): null and blank text give
    /// zero or false; other values go through System.Convert with the current culture.
    /// </summary>
    public static class ConversionExtensions
    {
        public static int ToInt32(this object value) => Vazio(value) ? 0 : Convert.ToInt32(value);
        public static short ToShort(this object value) => Vazio(value) ? (short)0 : Convert.ToInt16(value);
        public static double ToDouble(this object value) => Vazio(value) ? 0 : Convert.ToDouble(value);
        public static decimal ToDecimal(this object value) => Vazio(value) ? 0 : Convert.ToDecimal(value);
        public static bool ToBoolean(this object value) => !Vazio(value) && Convert.ToBoolean(value);

        private static bool Vazio(object value) => value == null || value is DBNull || (value is string text && string.IsNullOrWhiteSpace(text));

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
        /// The items joined by the separator; with ignorarVazios, null and blank items are left out.
        /// </summary>
        public static string Join(this IEnumerable<string> items, string separador, bool ignorarVazios = false) =>
            string.Join(separador, ignorarVazios ? items.Where(i => !string.IsNullOrWhiteSpace(i)) : items);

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
