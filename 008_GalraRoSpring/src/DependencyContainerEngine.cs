/*
 * Holds the Spring.NET application context returned by ContextRegistry.GetContext and a
 * DefaultListableObjectFactory that uses that context as its parent. The constructor loads both,
 * and the other members rely on them being set. Lookups by ID, message lookups and type queries go
 * to the context. Configuring an existing instance and autowiring its properties go to the
 * listable factory. ObjectFactory keeps a single instance in a static field.
 */
using System;
using System.Collections.Generic;
using Spring.Context;
using Spring.Context.Support;
using Spring.Objects.Factory;
using Spring.Objects.Factory.Config;
using Spring.Objects.Factory.Support;

namespace GalraRo.Spring
{
    internal class DependencyContainerEngine : IDisposable
    {
        private IApplicationContext _applicationContext;
        internal DefaultListableObjectFactory _dlObjectFactory;
        public DependencyContainerEngine()
        {
                LoadConfigurationFile();
        }

        public void Dispose()
        {
            // The child factory is disposed before the context it was built over.
            if (_dlObjectFactory != null)
                _dlObjectFactory.Dispose();
            if (_applicationContext != null)
                ((IDisposable)_applicationContext).Dispose();
        }

        public object ConfigureObject(object target, string name)
        {
            return _dlObjectFactory.ConfigureObject(target, name);
        }

        public string GetMessage(string name)
        {
            try
            {
               // Any exception, including one for a missing message key, turns into an empty
               // string, so callers never see a lookup failure.
               return _applicationContext.GetMessage(name);    
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public object GetObject(string objectID, object[] ctorArgs = null)
        {
            // The existence check makes an unknown ID return null instead of throwing.
            // ObjectFactory.GetObject<T> then turns that null into an ObjectNotFoundException.
            return ObjectExists(objectID)
                ? _applicationContext.GetObject(objectID, ctorArgs)
                : null;
        }

        public IList<string> GetObjectDefinitionNames()
        {
            return _applicationContext.GetObjectDefinitionNames();
        }

        public Type GetType(string objectID)
        {           
            return _applicationContext.GetType(objectID);
        }

        private void LoadConfigurationFile()
        {
            try
            {
                _applicationContext = ContextRegistry.GetContext();
                // The context is passed as the parent factory, so definitions held in the context
                // can be resolved when this factory configures or autowires objects.
                _dlObjectFactory = new DefaultListableObjectFactory(_applicationContext);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns false rather than throwing when no context has been loaded.
        /// </summary>
        public bool ObjectExists(string objectID) => _applicationContext?.ContainsObject(objectID) ?? false;
        public void ResolveDependencies(object target)
        {
            // Sets the target's properties from container objects whose type matches. Passing
            // false turns off the dependency check, so properties left without a match do not
            // raise an error.
            _dlObjectFactory.AutowireObjectProperties(target, AutoWiringMode.ByType, false);
        }
    }
}
