using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Core.Contexts;
using GalraRo.Core.Reflection;

namespace GalraRo.Core
{
    /// <summary>
    /// Maps domain objects to contracts and back (see Transformer and MapAttribute).
    /// </summary>
    public static class TransformExtensions
    {
        public static T Transform<T>(this object source) => (T)Transformer.Transform(source, typeof(T));

        /// <summary>
        /// Null for a null list; otherwise one transformed item per item, in order.
        /// </summary>
        public static List<T> TransformList<T>(this IEnumerable source) =>
            source?.Cast<object>().Select(i => i == null ? default(T) : i is T same ? same : i.Transform<T>()).ToList();

        /// <summary>
        /// The data as the transform builder of the thread's context turns it, or as it is when the
        /// context has none.
        /// </summary>
        public static object TransformIfExistsContextTransformation(this ITransformable source)
        {
            var builder = ThreadContext.Current?.TransformBuilder;
            return builder != null && source != null ? builder.Transform(source) : source;
        }
    }
}
