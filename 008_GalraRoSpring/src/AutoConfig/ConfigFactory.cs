/*
 * Declares a private record that pairs a class with its ObjectRegAttribute, its
 * ObjectRegDependencyAttribute list and a registration flag. ObjectFactory calls Initialize right
 * after it builds its container engine, and the method's body is empty.
 */
using System;
using GalraRo.Core;

namespace GalraRo.Spring.AutoConfig
{
    public class ConfigFactory
    {
        #region Métodos

        public void Initialize()
        {
        }

        #endregion

        #region Classes
        
        private class TypeInfo
        {
            #region Propriedades

            public ObjectRegDependencyAttribute[] Dependencies { get; set; }
            public ObjectRegAttribute Object { get; set; }
            public bool Register { get; set; }
            public Type Type { get; set; }

            #endregion
        }
        #endregion
    }
}
