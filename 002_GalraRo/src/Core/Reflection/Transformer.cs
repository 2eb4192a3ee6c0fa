/*
 * Copies data between domain objects and contracts by reflection. Transform creates the target,
 * records it in a per-call identity map, and fills each writable property through SourceValue,
 * which picks where the value comes from, and Convert, which adapts it and recurses into nested
 * objects and lists with the same map. Property and [Map] lookups are cached in static concurrent
 * dictionaries shared by all calls. The sentinel NoValue passes between these methods to mean
 * "leave the property alone", which is distinct from a real null.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using GalraRo.Data.Pagging;

namespace GalraRo.Core.Reflection
{
    /// <summary>
    /// Fills a new object of the target type from a source object, property by property: the
    /// value comes from the path its [Map] names (the one whose OriginTypeName is the source's
    /// type, else the one without), else from the source property of the same name, else from
    /// the source property whose [Map] names the target property (or the path that the target's
    /// [Map] names, when the source has no such path). Nested objects and lists are
    /// transformed the same way; enums, nullables and numbers are converted.
    /// </summary>
    public static class Transformer
    {
        /// <summary>
        /// Per target type, the properties that WritableProperties accepts; built once per type and
        /// reused.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> _writable = new ConcurrentDictionary<Type, PropertyInfo[]>();
        /// <summary>
        /// Per (type, name) pair, the property that ReadableProperty finds. A null result is cached
        /// too, so a missing name is not searched again.
        /// </summary>
        private static readonly ConcurrentDictionary<Tuple<Type, string>, PropertyInfo> _readable = new ConcurrentDictionary<Tuple<Type, string>, PropertyInfo>();

        private static readonly ConcurrentDictionary<PropertyInfo, MapAttribute[]> _maps = new ConcurrentDictionary<PropertyInfo, MapAttribute[]>();

        /// <summary>
        /// Compared by reference only. It is returned when a path is missing or a value cannot be
        /// converted, so the target property keeps its constructed value instead of being set to
        /// null.
        /// </summary>
        private static readonly object NoValue = new object();

        /// <summary>
        /// Each top-level call gets a fresh map compared by reference. Equal but distinct sources
        /// therefore get separate targets, while the same instance reached twice yields one shared
        /// target.
        /// </summary>
        public static object Transform(object source, Type targetType) =>
            Transform(source, targetType, new Dictionary<Tuple<object, Type>, object>(new ReferenceKeyComparer()));

        private static object Transform(object source, Type targetType, Dictionary<Tuple<object, Type>, object> done)
        {
            if (source == null) return null;

            // The same source met again for the same type (a cycle) gets the object already made.
            var key = Tuple.Create(source, targetType);
            if (done.TryGetValue(key, out var made)) return made;

            // Passing true allows a non-public parameterless constructor. The target is recorded
            // before its properties are filled, so a cycle back to this source returns this partly
            // filled object and the recursion stops.
            var target = Activator.CreateInstance(targetType, true);
            done[key] = target;

            // A list made into a page (AutorizacaoContasPagarService.ConsultarNotaEnvioAlerta): one page of all its rows.
            if (source is ICollection linhas && target is PageMessage pagina && targetType.GetProperty("Entities") is PropertyInfo entidades)
            {
                // A list of 3 rows gives Entities holding those 3 rows, RowsCount 3, PageSize 3
                // and ActualPage 1.
                entidades.SetValue(target, Convert(source, entidades.PropertyType, done));
                pagina.RowsCount = pagina.PageSize = linhas.Count;
                pagina.ActualPage = 1;
                return target;
            }

            var transformable = source as ITransformable;
            // The previous flag is kept so that a nested Transform of the same ITransformable
            // source restores true, not false, when it ends.
            var wasTransforming = transformable?.Transforming ?? false;
            if (transformable != null) transformable.Transforming = true;
            try
            {
                foreach (var property in WritableProperties(targetType))
                {
                    var value = SourceValue(source, property);
                    if (value == NoValue) continue;

                    value = Convert(value, property.PropertyType, done);
                    // A null for a non-nullable value type, such as an int property fed a null, is
                    // skipped. The property keeps what its constructor set instead of being reset
                    // to its default.
                    if (value == NoValue || (value == null && property.PropertyType.IsValueType && Nullable.GetUnderlyingType(property.PropertyType) == null))
                        continue;

                    property.SetValue(target, value);
                }
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // Getters and setters called through reflection wrap their exceptions. This
                // rethrows the inner exception with its original stack, so callers see the domain
                // exception itself.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                if (transformable != null) transformable.Transforming = wasTransforming;
            }

            return target;
        }

        private static object SourceValue(object source, PropertyInfo property)
        {
            var maps = Maps(property);
            // A map naming the source's type, or one of its base types, wins over a general map.
            // When there are several candidates, the first one GetCustomAttributes returns is
            // used.
            var map = maps.FirstOrDefault(m => m.OriginTypeName != null && IsOfTypeName(source.GetType(), m.OriginTypeName))
                      ?? maps.FirstOrDefault(m => m.OriginTypeName == null);

            // Example: a target property Nome with [Map] path "Cliente.Nome" reads
            // source.Cliente.Nome. If the source has no Cliente property, the next line tries
            // source.Nome.
            var value = ReadPath(source, map?.Path ?? property.Name);
            if (value == NoValue && map != null) value = ReadPath(source, property.Name);
            if (value == NoValue)
            {
                // Contract to domain object: the source property that maps from this name, or from the same path.
                var reverse = WritableProperties(source.GetType())
                    .FirstOrDefault(p => Maps(p)
                        .Any(m => m.Path == (map?.Path ?? property.Name) && (m.OriginTypeName == null || IsOfTypeName(property.DeclaringType, m.OriginTypeName))));
                // Only source properties that WritableProperties accepts are searched, so a [Map]
                // on a get-only source property is never used in this reverse step.
                if (reverse != null && reverse.CanRead) value = reverse.GetValue(source);
            }

            // DefaultValue replaces only a real null, as when a path crosses a null. NoValue
            // (nothing found) passes through, and the property is skipped.
            if (value == null && map?.DefaultValue != null) value = map.DefaultValue;
            return value;
        }

        /// <summary>
        /// Reads a dotted path; a null on the way gives null, a missing property gives NoValue.
        /// </summary>
        private static object ReadPath(object source, string path)
        {
            object current = source;
            foreach (var name in path.Split('.'))
            {
                // With path "Cliente.Nome" and Cliente null, the result is null rather than
                // NoValue, so a DefaultValue can still apply.
                if (current == null) return null;
                var property = ReadableProperty(current.GetType(), name);
                if (property == null) return NoValue;
                current = property.GetValue(current);
            }
            return current;
        }

        private static object Convert(object value, Type type, Dictionary<Tuple<object, Type>, object> done)
        {
            // Values already of the target type pass as they are, without copying, so a list or
            // nested object of a compatible type is shared between source and target.
            if (value == null || type.IsInstanceOfType(value)) return value;

            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (underlying.IsEnum)
                {
                    // Blank text gives null, which Transform skips for a non-nullable enum. Other
                    // text is trimmed and parsed by member name ignoring case; digits are taken as
                    // the numeric value.
                    if (value is string text)
                        return string.IsNullOrWhiteSpace(text) ? null : Enum.Parse(underlying, text.Trim(), true);
                    // Between two enum types, the member name is kept when the target defines it.
                    // Otherwise the numeric value is carried over through the target's underlying
                    // type, so a member with value 2 becomes target value 2.
                    if (value is Enum && Enum.IsDefined(underlying, value.ToString()))
                        return Enum.Parse(underlying, value.ToString());
                    return Enum.ToObject(underlying, System.Convert.ChangeType(value, Enum.GetUnderlyingType(underlying), CultureInfo.InvariantCulture));
                }

                // Objects that are neither IConvertible nor IFormattable give NoValue, so a nested
                // object is never written as its type name.
                if (underlying == typeof(string))
                    return value is IConvertible || value is IFormattable ? value.ToString() : NoValue;

                // Uses the invariant culture: the text "1.5" becomes 1.5 for a double whatever the
                // thread's culture.
                if (value is IConvertible && (underlying.IsPrimitive || underlying == typeof(decimal) || underlying == typeof(DateTime)))
                    return System.Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                // A failed conversion, such as "abc" to int or 300 to byte, leaves the property
                // unset instead of stopping the whole transform.
                return NoValue;
            }

            var elementType = ElementType(type);
            if (elementType != null && value is IEnumerable items && !(value is string))
            {
                // Items are collected into a List of the element type. Items that convert to
                // NoValue are dropped, so the result can be shorter than the source.
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                foreach (var item in items)
                {
                    var converted = Convert(item, elementType, done);
                    if (converted != NoValue) list.Add(converted);
                }
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(elementType, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
                // The List<T> serves targets typed IList<T>, IEnumerable<T>, ICollection<T> or
                // List<T> directly; other concrete IList types are created and filled next.
                if (type.IsAssignableFrom(list.GetType())) return list;
                if (!type.IsInterface && !type.IsAbstract && typeof(IList).IsAssignableFrom(type))
                {
                    var other = (IList)Activator.CreateInstance(type);
                    foreach (var item in list) other.Add(item);
                    return other;
                }
                // Reached for targets such as ISet<T> or HashSet<T>, which List<T> cannot fill.
                return NoValue;
            }

            // Only non-abstract classes with a parameterless constructor of any visibility are
            // transformed. The same identity map is passed down, so cycles inside nested objects
            // are caught as well.
            if (underlying.IsClass && !underlying.IsAbstract && underlying != typeof(string) && !(value is IEnumerable)
                && underlying.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Transform(value, underlying, done);

            // Structs other than primitives, decimal and DateTime end here, so a string is never
            // turned into a Guid.
            return NoValue;
        }

        private static Type ElementType(Type type)
        {
            // string is an IEnumerable of char, but it is treated as a single value.
            if (type == typeof(string)) return null;
            if (type.IsArray) return type.GetElementType();
            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            // For a Dictionary the element type is the KeyValuePair. A type that implements
            // several IEnumerable<> interfaces takes the first one reflection lists.
            return enumerable?.GetGenericArguments()[0];
        }

        /// <summary>
        /// Compares both Name and FullName, so an OriginTypeName may be written either way.
        /// </summary>
        private static bool IsOfTypeName(Type type, string name)
        {
            // A lazy-loading proxy derives from the entity, so the base types are looked at too.
            for (var t = type; t != null; t = t.BaseType)
                if (t.Name == name || t.FullName == name) return true;
            return false;
        }

        /// <summary>
        /// Every settable property, including both copies of one that a subclass redeclares;
        /// Transforming and the ignored ones are left out.
        /// </summary>
        private static PropertyInfo[] WritableProperties(Type type) => _writable.GetOrAdd(type, t =>
        {
            var properties = new List<PropertyInfo>();
            // Walks from the type up through its bases with DeclaredOnly, so derived declarations
            // come first and are set first.
            for (var current = t; current != null && current != typeof(object); current = current.BaseType)
                properties.AddRange(current.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .Where(p => p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0
                                && p.Name != nameof(ITransformable.Transforming)
                                && !p.IsDefined(typeof(MapIgnoreAttribute), true) && !p.IsDefined(typeof(NoMapAttribute), true)
                                && !properties.Any(d => d.Name == p.Name && IsOverrideOf(d, p))));
            return properties.ToArray();
        });

        /// <summary>
        /// The attributes are read once per PropertyInfo and cached.
        /// </summary>
        private static MapAttribute[] Maps(PropertyInfo property) =>
            _maps.GetOrAdd(property, p => p.GetCustomAttributes<MapAttribute>(true).ToArray());

        /// <summary>
        /// Two declarations count as the same property when their setters share a base definition.
        /// An override of an already collected setter is dropped, while a property redeclared with
        /// new has its own base definition and stays, so both copies get set.
        /// </summary>
        private static bool IsOverrideOf(PropertyInfo derived, PropertyInfo declared) =>
            derived.GetSetMethod()?.GetBaseDefinition().MethodHandle.Value == declared.GetSetMethod().GetBaseDefinition().MethodHandle.Value;

        /// <summary>
        /// The most derived public property of that name.
        /// </summary>
        private static PropertyInfo ReadableProperty(Type type, string name) => _readable.GetOrAdd(Tuple.Create(type, name), k =>
        {
            for (var current = k.Item1; current != null; current = current.BaseType)
            {
                var property = current.GetProperty(k.Item2, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (property != null && property.CanRead && property.GetIndexParameters().Length == 0) return property;
            }
            return null;
        });

        private class ReferenceKeyComparer : IEqualityComparer<Tuple<object, Type>>
        {
            /// <summary>
            /// Equality is the identity of the source plus the exact type, so the same object may
            /// be transformed into two different target types, once each.
            /// </summary>
            public bool Equals(Tuple<object, Type> x, Tuple<object, Type> y) => ReferenceEquals(x.Item1, y.Item1) && x.Item2 == y.Item2;
            /// <summary>
            /// RuntimeHelpers.GetHashCode ignores any overridden GetHashCode, which matches the
            /// ReferenceEquals test above.
            /// </summary>
            public int GetHashCode(Tuple<object, Type> obj) => RuntimeHelpers.GetHashCode(obj.Item1) ^ obj.Item2.GetHashCode();
        }
    }
}
