using NHibernate.Criterion.Lambda;

namespace GalraRo.Data.NHibernate.Transform
{
    public static class ProjectionBuilderExtensions
    {
        /// <summary>
        /// Names the last projection; a dotted name is a path that DeepTransformer fills.
        /// </summary>
        public static QueryOverProjectionBuilder<T> As<T>(this QueryOverProjectionBuilder<T> builder, string alias) =>
            builder.WithAlias(alias);
    }
}
