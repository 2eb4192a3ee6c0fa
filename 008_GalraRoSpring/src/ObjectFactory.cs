/*
 * Static entry point to the Spring container. It creates a single DependencyContainerEngine on
 * first use, under a lock, and forwards every call to it. GetObject<T> works out the object ID
 * from the type's ObjectMapAttribute, adds the "FenixWrapper" suffix when the type requests the
 * wrapper and configuration enables it, and otherwise falls back to the type's simple name. The
 * GetTarget overloads look objects up and then unwrap Spring AOP proxies to reach the real
 * instance. GetType maps a type to the registered type of its first mapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Spring.Aop.Framework;
using Spring.Aop.Framework.DynamicProxy;
using GalraRo.Core;
using GalraRo.Core.Logging;
using GalraRo.Core.Exceptions;
using GalraRo.Spring.AutoConfig;

namespace GalraRo.Spring
{
    public static class ObjectFactory
    {
        internal static DependencyContainerEngine _dependencyContainerEngine;

        private static readonly object _engineLock = new object();
        /// <summary>
        /// Volatile, so that a thread reading true without taking the lock also sees the engine
        /// assigned before the flag was set.
        /// </summary>
        private static volatile bool _engineInitialized;

        #region Propriedades

        internal static DependencyContainerEngine DependencyContainerEngine
        {
            get
            {
                // Lazy initialization under a lock: only one engine is built and the context is
                // loaded once; other threads wait until the configuration is initialized.
                if (!_engineInitialized)
                {
                    lock (_engineLock)
                    {
                        // Checked again inside the lock, because another thread may have built the
                        // engine while this one was waiting.
                        if (_dependencyContainerEngine == null)
                        {
                            _dependencyContainerEngine = new DependencyContainerEngine();
                            new ConfigFactory().Initialize();
                            // The flag is set only after construction and Initialize both succeed.
                            // If either throws, the field stays null when the engine constructor
                            // failed, and the next access tries again.
                            _engineInitialized = true;
                        }
                    }
                }
                return _dependencyContainerEngine;
            }
        }

        #endregion

        #region Métodos

        public static void Finalize()
        {
            // Reading the property builds the engine if it does not exist yet, so this call loads
            // the context even if nothing else has used the container.
            if (DependencyContainerEngine == null) return;
            DependencyContainerEngine.Dispose();
        }


        public static string GetMessage(string name)
        {
            return DependencyContainerEngine.GetMessage(name);
        }

        public static T GetObject<T>(object[] ctorArgs = null)
        {
            var log = new LogMU("GetObject");

            var name = typeof(T).GetAttribute<ObjectMapAttribute>()?.Name;
            var useFenixWrapper = typeof(T).GetAttribute<FenixWrapperDependentAttribute>() != null;

            // For example, a mapping name "Svc" on a type marked with
            // FenixWrapperDependentAttribute gives "SvcFenixWrapper" while
            // FenixConfig.UsarFenixWrapper is true, and "Svc" when it is false. A type without
            // ObjectMapAttribute gives null here.
            var objectId = name == null
                ? null
                : useFenixWrapper && FenixConfig.UsarFenixWrapper
                    ? $"{name}FenixWrapper"
                    : name;

            // When the type has no mapping, its simple name becomes the ID, and in that case
            // ctorArgs are not passed on.
            var theObject = objectId != null ? GetObjectFromObjectID<T>(objectId, ctorArgs) : GetObjectFromObjectID<T>(typeof(T).Name);

            if (theObject == null)
            {
                // In the type-name fallback case the exception is given a null objectId.
                throw new ObjectNotFoundException(objectId);
            }

            return theObject;
        }


        public static object GetObject(string objectID)
        {
            return DependencyContainerEngine.GetObject(objectID);
        }

        public static T GetObjectFromObjectID<T>(string objectID, object[] ctorArgs = null)
        {
            // Returns null for an unknown ID when T is a reference type. Casting null to a value
            // type throws instead.
            return (T)DependencyContainerEngine.GetObject(objectID, ctorArgs);
        }

        public static IList<string> GetObjectDefinitionNames()
        {
            return DependencyContainerEngine.GetObjectDefinitionNames();
        }

        public static T GetTarget<T>(object proxy)
        {
            return (T)GetTarget(proxy);
        }

        public static object GetTarget(object proxy)
        {
            object target = null;

            // A Spring AOP proxy exposes its target source. An object that is not advised, or that
            // has no target source, is taken as it is.
            var advised = proxy as IAdvised;
            if (advised != null && advised.TargetSource != null)
                target = advised.TargetSource.GetTarget();
            else
                target = proxy;

            var dinamicProxy = target as AdvisedProxy;
            // A target that is itself a Spring dynamic proxy is unwrapped again recursively until
            // a non-proxy object is reached.
            if (dinamicProxy != null) target = GetTarget(target);
            return target;
        }

        public static T GetTarget<T>(string objectID)
        {
            var proxy = GetObject(objectID);
            object target = null;

            // An unknown ID leaves the target null instead of throwing.
            if (proxy != null)
                target = GetTarget<T>(proxy);
            return (T)target;
        }

        public static T GetTarget<T>()
        {
            // GetObject<T> throws when nothing matches, so this overload fails with
            // ObjectNotFoundException instead of returning null.
            var proxy = GetObject<T>();
            object target = null;

            if (proxy != null)
                target = GetTarget<T>(proxy);
            return (T)target;
        }

        public static Type GetType<T>() => GetType(typeof(T));

        public static Type GetType(Type type)
        {
            var attributes = (ObjectMapAttribute[])Attribute.GetCustomAttributes(type, typeof(ObjectMapAttribute));
            // Select runs lazily, so the container is asked only for the first attribute's name,
            // and that answer is returned even if it is null. A type without ObjectMapAttribute
            // gives null.
            return attributes
                       .Select(attribute => DependencyContainerEngine.GetType(attribute.Name))
                       .FirstOrDefault();
        }

        public static void Initialize()
        {
            // Reading the property forces the context to load now instead of on the first lookup.
            var x = DependencyContainerEngine;
        }


        public static bool ObjectExists(string objectID)
        {
            return DependencyContainerEngine.ObjectExists(objectID);
        }

        public static void ResolveDependencies(object target)
        {
            DependencyContainerEngine.ResolveDependencies(target);
        }

        public static void ResolveDependencies(IList targetList)
        {
            // Each element is autowired by type in list order. An exception stops the loop and
            // leaves the remaining elements untouched.
            foreach (object target in targetList)
                ResolveDependencies(target);
        }

        #endregion
    }
}
