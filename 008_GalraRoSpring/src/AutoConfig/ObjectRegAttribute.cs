/*
 * Class-level attribute, not passed on to subclasses, that carries an object ID and a singleton
 * flag. The parameterless constructor sets AutoName to true, while the two-argument constructor
 * leaves AutoName false.
 */
using System;

namespace GalraRo.Spring.AutoConfig
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ObjectRegAttribute : Attribute
    {
        #region Construtores

        public ObjectRegAttribute()
        {
            AutoName = true;
        }

        public ObjectRegAttribute(string id, bool isSingleton)
        {
            ID = id;
            IsSingleton = isSingleton;
        }

        #endregion

        #region Propriedades

        public bool AutoName { get; set; }

        public string ID { get; set; }

        public bool IsSingleton { get; set; }

        #endregion
    }
}
