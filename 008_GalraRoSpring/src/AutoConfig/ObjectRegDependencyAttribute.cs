/*
 * Class-level attribute that may be applied several times to one class. Each instance names a
 * property, a reference string and whether that dependency is a PropertyRef or a PropertyValue,
 * and all three values are fixed at construction.
 */
using System;

namespace GalraRo.Spring.AutoConfig
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ObjectRegDependencyAttribute : Attribute
    {
        #region Construtores

        public ObjectRegDependencyAttribute(string propertyName, string @ref, TypeDependency type)
        {
            PropertyName = propertyName;
            Ref = @ref;
            Type = type;
        }

        #endregion

        #region Propriedades

        public string PropertyName { get; private set; }

        public string Ref { get; private set; }

        public TypeDependency Type { get; private set; }
        #endregion
    }
}
