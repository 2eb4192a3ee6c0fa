using System;

namespace GalraRo.Core
{
    /// <summary>
    /// The id under which the container (ObjectFactory) holds the object of this type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, Inherited = false)]
    public class ObjectMapAttribute : Attribute
    {
        public ObjectMapAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// The object has a second form for the FenixWrapper mode, held under its id plus
    /// "FenixWrapper".
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, Inherited = false)]
    public class FenixWrapperDependentAttribute : Attribute
    {
    }
}
