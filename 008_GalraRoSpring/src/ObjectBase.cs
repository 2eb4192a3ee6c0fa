/*
 * Serializable base class that gives subclasses a logger created on demand and protected shortcuts
 * to the static ObjectFactory. These cover resource messages as text or numbers, container objects
 * by type or ID, and the real targets behind AOP proxies. Each shortcut forwards directly to
 * ObjectFactory, so lookup failures surface as ObjectFactory reports them.
 */
using System;
using Common.Logging;
using Spring.Context;
using GalraRo.Core;


namespace GalraRo.Spring
{
    [Serializable]
    public class ObjectBase : Core.ObjectBase
    {
        [NonSerialized] private ILog _logger;

        #region Métodos e propriedades

        protected ILog Logger
        {
            // The logger is created on first use for the runtime type, so subclasses log under
            // their own name. Because the field is not serialized, it is null after
            // deserialization and gets rebuilt here.
            get { return _logger ?? (_logger = LogManager.GetLogger(GetType())); }
        }

        protected int GetMessageAsInt(string name)
        {
            return GetMessageAsString(name).ToInt32();
        }

        protected short GetMessageAsShort(string idRecurso)
        {
            return GetMessageAsString(idRecurso).ToShort();
        }


        protected string GetMessageAsString(string name)
        {
            return ObjectFactory.GetMessage(name);
        }


        protected string GetMessageAsString(string name, params object[] parameters)
        {
            // The message text serves as the composite format string. For example, the text "Item
            // {0} of {1}" with the parameters 3 and 7 gives "Item 3 of 7".
            return string.Format(GetMessageAsString(name), parameters);
        }


        protected T GetObject<T>()
        {
            // Throws ObjectNotFoundException when no object matches, whereas the overloads that
            // take an objectId return null for an unknown ID.
            return ObjectFactory.GetObject<T>();
        }


        protected T GetObject<T>(object[] ctorArgs)
        {
            return ObjectFactory.GetObject<T>(ctorArgs);
        }


        protected T GetObject<T>(string objectId)
        {
            // Looks the object up by the ID given here, ignoring any ObjectMapAttribute on T.
            return ObjectFactory.GetObjectFromObjectID<T>(objectId);
        }


        protected T GetObject<T>(string objectId, object[] ctorArgs)
        {
            return ObjectFactory.GetObjectFromObjectID<T>(objectId, ctorArgs);
        }


        protected T GetTarget<T>()
        {
            return ObjectFactory.GetTarget<T>();
        }



        protected T GetTarget<T>(string objectId)
        {
            return ObjectFactory.GetTarget<T>(objectId);
        }


        protected T GetTarget<T>(object proxy)
        {
            return ObjectFactory.GetTarget<T>(proxy);
        }

        #endregion
    }
}
