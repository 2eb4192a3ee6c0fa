using System;

namespace GalraRo.Core.Serialization
{
    /// <summary>
    /// Marks a contract member to be left out of the published API description; the member still
    /// travels in the payload.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SwaggerExcludeAttribute : Attribute
    {
    }
}
