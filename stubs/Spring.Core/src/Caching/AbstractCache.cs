// Stands in for Spring.NET's Spring.Caching: the ICache contract, AbstractCache base (inserts with the cache's
// TimeToLive unless given) and the InvalidateCache attribute the program puts on methods.
using System;
using System.Collections;

namespace Spring.Caching
{
    public interface ICache
    {
        int Count { get; }
        ICollection Keys { get; }
        object Get(object key);
        void Insert(object key, object value);
        void Insert(object key, object value, TimeSpan timeToLive);
        void Remove(object key);
        void RemoveAll(ICollection keys);
        void Clear();
    }

    public abstract class AbstractCache : ICache
    {
        public TimeSpan TimeToLive { get; set; }

        public abstract int Count { get; }
        public abstract ICollection Keys { get; }
        public abstract object Get(object key);
        public abstract void Remove(object key);
        public abstract void Clear();

        public virtual void RemoveAll(ICollection keys)
        {
            foreach (var key in keys) Remove(key);
        }

        public void Insert(object key, object value) => Insert(key, value, TimeToLive);

        public void Insert(object key, object value, TimeSpan timeToLive)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            DoInsert(key, value, timeToLive);
        }

        protected abstract void DoInsert(object key, object value, TimeSpan timeToLive);
    }

    /// <summary>Marks a method whose call invalidates the entries of a cache (Keys: expression of the keys).</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class InvalidateCacheAttribute : Attribute
    {
        public InvalidateCacheAttribute(string cacheName) => CacheName = cacheName;
        public string CacheName { get; }
        public string Keys { get; set; }
    }
}
