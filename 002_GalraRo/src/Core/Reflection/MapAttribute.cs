using System;

namespace GalraRo.Core.Reflection
{
    /// <summary>
    /// Names the source of a property when Transform fills it: a property path of the source
    /// object ("Filial.Codigo"). With OriginTypeName it applies only when the source is of that
    /// type; DefaultValue is used when the path gives null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class MapAttribute : Attribute
    {
        public MapAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; }
        public string OriginTypeName { get; set; }
        public object DefaultValue { get; set; }
    }

    /// <summary>
    /// Transform leaves this property as it is.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public class MapIgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// Transform leaves this property as it is; it is filled by hand.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public class NoMapAttribute : Attribute
    {
    }
}
