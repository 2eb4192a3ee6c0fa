// Stands in for Spring.NET's object factory interfaces (Spring.Objects.Factory): IObjectFactory,
// IListableObjectFactory, IFactoryObject, IInitializingObject, IObjectFactoryAware.
using System;
using System.Collections.Generic;

namespace Spring.Objects.Factory
{
    /// <summary>
    /// Spring.NET's IObjectFactory has more members than these four, such as IsSingleton and the
    /// generic GetObject&lt;T&gt;.
    /// </summary>
    public interface IObjectFactory : IDisposable
    {
        bool ContainsObject(string name);
        object GetObject(string name);
        object GetObject(string name, object[] arguments);
        Type GetType(string name);
    }

    public interface IListableObjectFactory : IObjectFactory
    {
        IList<string> GetObjectDefinitionNames();
        IList<string> GetObjectNamesForType(Type type);
    }

    /// <summary>An object that makes the object published under its id ("&amp;id" gives the factory itself).</summary>
    public interface IFactoryObject
    {
        object GetObject();
        Type ObjectType { get; }
        bool IsSingleton { get; }
    }

    public interface IInitializingObject
    {
        void AfterPropertiesSet();
    }

    public interface IObjectFactoryAware
    {
        IObjectFactory ObjectFactory { set; }
    }
}

namespace Spring.Objects.Factory.Config
{
    public interface IObjectPostProcessor
    {
        object PostProcessBeforeInitialization(object instance, string name);
        object PostProcessAfterInitialization(object instance, string objectName);
    }

    public interface IObjectFactoryPostProcessor
    {
        void PostProcessObjectFactory(Support.DefaultListableObjectFactory factory);
    }

    public enum AutoWiringMode { No, ByName, ByType, Constructor, AutoDetect }
}
