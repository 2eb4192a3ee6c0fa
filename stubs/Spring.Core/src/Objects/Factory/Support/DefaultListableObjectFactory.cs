// Stands in for Spring.NET's DefaultListableObjectFactory (Spring.Objects.Factory.Support): the container that
// creates objects from definitions (constructor args, properties, refs, singletons and prototypes, factory
// objects, init, object and factory post-processors), configures and autowires existing objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Spring.Context.Support;
using Spring.Objects.Factory.Config;

namespace Spring.Objects.Factory.Support
{
    public class DefaultListableObjectFactory : IListableObjectFactory
    {
        private readonly IObjectFactory _parent;
        private readonly Dictionary<string, ObjectDefinition> _definitions = new Dictionary<string, ObjectDefinition>();
        private readonly List<string> _names = new List<string>();
        private readonly Dictionary<string, string> _aliases = new Dictionary<string, string>();
        private readonly Dictionary<string, object> _singletons = new Dictionary<string, object>();
        private readonly Dictionary<string, object> _products = new Dictionary<string, object>();
        private readonly List<IObjectPostProcessor> _postProcessors = new List<IObjectPostProcessor>();
        private readonly HashSet<string> _inCreation = new HashSet<string>();
        private readonly object _lock = new object();

        public DefaultListableObjectFactory() { }

        public DefaultListableObjectFactory(IObjectFactory parentFactory) => _parent = parentFactory;

        public void RegisterObjectDefinition(string name, ObjectDefinition definition)
        {
            if (!_definitions.ContainsKey(name)) _names.Add(name);
            _definitions[name] = definition;
        }

        public void RegisterAlias(string name, string alias) => _aliases[alias] = name;

        /// <summary>Runs the factory post-processors, registers the object post-processors, then creates the non-lazy singletons.</summary>
        public void PreInstantiateSingletons()
        {
            // This factory runs the factory post-processors and registers the object
            // post-processors itself. In Spring.NET,
            // DefaultListableObjectFactory.PreInstantiateSingletons only creates the singletons,
            // and these two steps belong to the application context's refresh.
            foreach (var name in NamesOf(typeof(IObjectFactoryPostProcessor)))
                ((IObjectFactoryPostProcessor)GetObject(name)).PostProcessObjectFactory(this);
            foreach (var name in NamesOf(typeof(IObjectPostProcessor)))
                _postProcessors.Add((IObjectPostProcessor)GetObject(name));
            foreach (var name in _names.ToList().Where(n => _definitions[n].IsSingleton && !_definitions[n].IsLazyInit))
                GetObject(name);
        }

        private IEnumerable<string> NamesOf(Type type) => _names.Where(n => type.IsAssignableFrom(_definitions[n].ObjectType)).ToList();

        /// <summary>Rewrites every literal of every definition (placeholder replacement).</summary>
        public void ReplaceTexts(Func<string, string> replace)
        {
            void Visit(object value)
            {
                switch (value)
                {
                    case TextValue text: text.Text = replace(text.Text); break;
                    case ListValue list: list.ForEach(Visit); break;
                    case DictionaryValue dictionary: dictionary.ForEach(e => { Visit(e.Key); Visit(e.Value); }); break;
                    case ObjectDefinition definition: VisitDefinition(definition); break;
                }
            }
            void VisitDefinition(ObjectDefinition definition)
            {
                definition.ConstructorArgs.ForEach(a => Visit(a.Value));
                definition.Properties.ForEach(p => Visit(p.Value));
            }
            foreach (var definition in _definitions.Values) VisitDefinition(definition);
        }

        private string Canonical(string name) => _aliases.TryGetValue(name, out var target) ? target : name;

        /// <summary>The definition of a name here or in the parent context.</summary>
        public ObjectDefinition GetObjectDefinition(string name)
        {
            if (_definitions.TryGetValue(Canonical(name), out var definition)) return definition;
            var parent = _parent is XmlApplicationContext context ? context.ObjectFactory : _parent as DefaultListableObjectFactory;
            return parent?.GetObjectDefinition(name) ?? throw new NoSuchObjectDefinitionException(name);
        }

        public bool ContainsObject(string name)
        {
            name = Canonical(name.TrimStart('&'));
            return _definitions.ContainsKey(name) || _singletons.ContainsKey(name) || (_parent?.ContainsObject(name) ?? false);
        }

        public object GetObject(string name) => GetObject(name, null);

        /// <summary>With arguments, a new instance is built with the constructor they fit.</summary>
        public object GetObject(string name, object[] arguments)
        {
            var factoryItself = name.StartsWith("&");
            name = Canonical(name.TrimStart('&'));
            if (!_definitions.TryGetValue(name, out var definition))
                return _parent != null && _parent.ContainsObject(name)
                    ? _parent.GetObject(factoryItself ? "&" + name : name, arguments)
                    : throw new NoSuchObjectDefinitionException(name);
            lock (_lock)
            {
                object instance;
                if (definition.IsSingleton && arguments == null)
                {
                    if (!_singletons.TryGetValue(name, out instance))
                        _singletons[name] = instance = Create(name, definition, null);
                }
                else
                    instance = Create(name, definition, arguments);

                if (factoryItself || !(instance is IFactoryObject factoryObject)) return instance;
                if (!factoryObject.IsSingleton) return PostProcess(factoryObject.GetObject(), name, false);
                if (!_products.TryGetValue(name, out var product))
                    _products[name] = product = PostProcess(factoryObject.GetObject(), name, false);
                return product;
            }
        }

        public Type GetType(string name)
        {
            name = Canonical(name.TrimStart('&'));
            if (!_definitions.TryGetValue(name, out var definition)) return _parent?.GetType(name);
            return typeof(IFactoryObject).IsAssignableFrom(definition.ObjectType)
                ? ((IFactoryObject)GetObject("&" + name)).ObjectType
                : definition.ObjectType;
        }

        public IList<string> GetObjectDefinitionNames() => _names.ToList();

        /// <summary>Names of the objects (here and in the parent) whose type, or factory product's type, is assignable to type.</summary>
        public IList<string> GetObjectNamesForType(Type type)
        {
            var names = _names.Where(n => type.IsAssignableFrom(GetType(n))).ToList();
            if (_parent is IListableObjectFactory parent) names.AddRange(parent.GetObjectNamesForType(type).Except(names));
            return names;
        }

        /// <summary>Applies the properties of a definition (here or in the parent) and the post-processing to an existing object.</summary>
        public object ConfigureObject(object target, string name)
        {
            lock (_lock)
                return Initialize(target, name, GetObjectDefinition(name));
        }

        public void AutowireObjectProperties(object instance, AutoWiringMode autowireMode, bool dependencyCheck)
        {
            // Only by-type autowiring is done here, and every other mode throws; Spring.NET also
            // autowires by name, through the constructor and by autodetection.
            if (autowireMode != AutoWiringMode.ByType) throw new NotSupportedException($"Autowiring {autowireMode}");
            foreach (var property in instance.GetType().GetProperties().Where(p => p.CanWrite && p.GetIndexParameters().Length == 0
                                                                                   && !p.PropertyType.IsValueType && p.PropertyType != typeof(string)))
            {
                var candidates = GetObjectNamesForType(property.PropertyType);
                if (candidates.Count > 1)
                    throw new ObjectsException($"Autowiring {property.Name}: {candidates.Count} objects of type {property.PropertyType} ({string.Join(", ", candidates)})");
                if (candidates.Count == 1)
                    property.SetValue(instance, GetObject(candidates[0]));
                else if (dependencyCheck)
                    throw new ObjectsException($"Autowiring {property.Name}: no object of type {property.PropertyType}");
            }
        }

        /// <summary>
        /// Only IDisposable.Dispose is called on the singletons and factory products here, and no
        /// destroy method named by a definition is run; Spring.NET also runs the destroy-method
        /// given in the objects XML.
        /// </summary>
        public void Dispose()
        {
            lock (_lock)
            {
                foreach (var disposable in _singletons.Values.Concat(_products.Values).OfType<IDisposable>().Reverse().ToList())
                    disposable.Dispose();
                _singletons.Clear();
                _products.Clear();
            }
        }

        private object Create(string name, ObjectDefinition definition, object[] arguments)
        {
            // Here any circular reference fails, even between singletons wired only through
            // properties; Spring.NET resolves such singleton cycles by handing out the early, not
            // yet initialized instance.
            if (!_inCreation.Add(name)) throw new ObjectCreationException(name, "circular reference");
            try
            {
                var type = definition.ObjectType;
                var instance = arguments != null ? Construct(type, arguments.Length, ps => arguments) : Construct(type, definition.ConstructorArgs.Count, ps => ConstructorArguments(definition, ps));
                return Initialize(instance, name, definition);
            }
            catch (Exception e) when (!(e is ObjectsException))
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                throw new ObjectCreationException(name, inner.Message, inner);
            }
            finally
            {
                _inCreation.Remove(name);
            }
        }

        private object Initialize(object instance, string name, ObjectDefinition definition)
        {
            foreach (var property in definition.Properties)
            {
                var info = instance.GetType().GetProperty(property.Key)
                           ?? instance.GetType().GetProperties().FirstOrDefault(p => string.Equals(p.Name, property.Key, StringComparison.OrdinalIgnoreCase))
                           ?? throw new ObjectCreationException(name, $"no property '{property.Key}' on {instance.GetType()}");
                info.SetValue(instance, Resolve(property.Value, info.PropertyType));
            }
            // Only IObjectFactoryAware is honoured here; Spring.NET also gives IObjectNameAware
            // objects their name before initialization.
            if (instance is IObjectFactoryAware aware) aware.ObjectFactory = this;
            instance = PostProcess(instance, name, true);
            (instance as IInitializingObject)?.AfterPropertiesSet();
            if (definition.InitMethod != null)
                instance.GetType().GetMethod(definition.InitMethod, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(instance, null);
            return PostProcess(instance, name, false);
        }

        private object PostProcess(object instance, string name, bool before)
        {
            foreach (var processor in _postProcessors.Where(p => p != instance))
                instance = before ? processor.PostProcessBeforeInitialization(instance, name) : processor.PostProcessAfterInitialization(instance, name);
            return instance;
        }

        /// <summary>Uses the first public constructor with count parameters for which args gives fitting values.</summary>
        private static object Construct(Type type, int count, Func<ParameterInfo[], object[]> args)
        {
            Exception failure = null;
            foreach (var constructor in type.GetConstructors().Where(c => c.GetParameters().Length == count))
            {
                object[] values;
                try
                {
                    values = args(constructor.GetParameters());
                    if (constructor.GetParameters().Where((p, i) => values[i] == null ? p.ParameterType.IsValueType : !p.ParameterType.IsInstanceOfType(values[i])).Any())
                        continue;
                }
                catch (Exception e) when (!(e is ObjectsException))
                {
                    failure = e;
                    continue;
                }
                return constructor.Invoke(values);
            }
            throw new ObjectsException($"No constructor of {type} with {count} fitting argument(s)", failure);
        }

        private object[] ConstructorArguments(ObjectDefinition definition, ParameterInfo[] parameters)
        {
            var values = new object[parameters.Length];
            for (var i = 0; i < definition.ConstructorArgs.Count; i++)
            {
                var arg = definition.ConstructorArgs[i];
                var position = arg.Index ?? (arg.Name != null ? Array.FindIndex(parameters, p => p.Name == arg.Name) : i);
                values[position] = Resolve(arg.Value, parameters[position].ParameterType);
            }
            return values;
        }

        private object Resolve(object value, Type type)
        {
            switch (value)
            {
                case TextValue text: return Convert(text.Text, type);
                case RefValue reference: return GetObject(reference.Name);
                case ObjectDefinition inner:
                    var instance = Create(inner.Name ?? inner.TypeName, inner, null);
                    return instance is IFactoryObject factory ? factory.GetObject() : instance;
                case ListValue list: return ToCollection(list, type);
                case DictionaryValue dictionary: return ToDictionary(dictionary, type);
                default: return value;
            }
        }

        private static Type ElementType(Type type) =>
            type.IsArray ? type.GetElementType()
            : (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>) ? type : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)))?.GetGenericArguments()[0]
              ?? typeof(object);

        private object ToCollection(ListValue list, Type type)
        {
            var elementType = ElementType(type);
            var items = list.Select(v => Resolve(v, elementType)).ToList();
            if (type.IsArray)
            {
                var array = Array.CreateInstance(elementType, items.Count);
                for (var i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            var collectionType = type.IsInterface || type == typeof(object) ? typeof(List<>).MakeGenericType(elementType) : type;
            var collection = Activator.CreateInstance(collectionType);
            var add = collectionType.GetMethod("Add", new[] { elementType }) ?? collectionType.GetMethod("Add", new[] { typeof(object) });
            items.ForEach(item => add.Invoke(collection, new[] { item }));
            return collection;
        }

        private object ToDictionary(DictionaryValue entries, Type type)
        {
            var generic = type.IsGenericType ? type.GetGenericArguments() : new[] { typeof(object), typeof(object) };
            var dictionaryType = type == typeof(NameValueCollection) ? type
                : type.IsInterface ? (type.IsGenericType ? typeof(Dictionary<,>).MakeGenericType(generic) : typeof(Hashtable))
                : type == typeof(object) ? typeof(Hashtable) : type;
            var dictionary = Activator.CreateInstance(dictionaryType);
            var add = dictionaryType.GetMethod("Add", generic.Length == 2 ? generic : new[] { typeof(object), typeof(object) })
                      ?? dictionaryType.GetMethod("Add", new[] { typeof(string), typeof(string) });
            var parameters = add.GetParameters();
            foreach (var entry in entries)
                add.Invoke(dictionary, new[] { Resolve(entry.Key, parameters[0].ParameterType), Resolve(entry.Value, parameters[1].ParameterType) });
            return dictionary;
        }

        /// <summary>Converts an XML literal to the type of its property or parameter ("a, b" to string[] etc.).</summary>
        private static object Convert(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type.IsArray) return text.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).Select(s => Convert(s, type.GetElementType())).ToArray().CopyTo(type.GetElementType());
            if (type == typeof(Type)) return TypeResolver.Resolve(text);
            if (type.IsEnum) return Enum.Parse(type, text, true);
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }
    }

    internal static class ArrayExtensions
    {
        public static Array CopyTo(this object[] items, Type elementType)
        {
            var array = Array.CreateInstance(elementType, items.Length);
            Array.Copy(items, array, items.Length);
            return array;
        }
    }
}
