/*
 * In-memory cache built on Spring.NET's AbstractCache. It stores each value in a Hashtable wrapped
 * in an ExpirationCacheValue that holds an absolute expiry time, and every member locks the
 * table's SyncRoot. Get reports an expired entry as a miss but does not remove it, so the entry
 * stays in Count and Keys until Remove, RemoveAll or Clear drops it or a new insert with the same
 * key replaces it. While FenixConfig.ParametroSemCache is true, inserts are discarded and Get
 * always returns null.
 */
using System;
using System.Collections;
using Spring.Caching;
using GalraRo.Core;

namespace GalraRo.Spring.Caching
{
    /// <summary>
    /// Implementação de cache em memória com expiração por tempo de vida
    /// </summary>
    public class ExpirationCache : AbstractCache
    {
        private readonly IDictionary _itemStore = new Hashtable();

        public override int Count
        {
            get
            {
                lock (_itemStore.SyncRoot)
                {
                    return _itemStore.Count;
                }
            }
        }

        public override ICollection Keys
        {
            get
            {
                lock (_itemStore.SyncRoot)
                {
                    // Returns a copy of the key collection taken while the lock is held.
                    return new ArrayList(_itemStore.Keys);
                }
            }
        }


        public override void Clear()
        {
            lock (_itemStore.SyncRoot)
            {
                _itemStore.Clear();
            }
        }

        protected override void DoInsert(object key, object value, TimeSpan timeToLive)
        {
            // With the cache switched off, nothing is stored, so a value inserted now is also
            // missing after the switch is turned back on.
            if (FenixConfig.ParametroSemCache) return;

            ExpirationCacheValue val;
            lock (_itemStore.SyncRoot)
            {
                val = new ExpirationCacheValue(value, timeToLive);
                // The indexer replaces any entry already stored under the key, so a second insert
                // under the same key restarts its time to live.
                _itemStore[key] = val;
            }
        }

        public override object Get(object key)
        {
            if (FenixConfig.ParametroSemCache) return null;

            lock (_itemStore.SyncRoot)
            {
                var result = _itemStore[key] as ExpirationCacheValue;

                // An expired entry stays in the table after this check, which is why Count can be
                // larger than the number of values Get will return.
                if (result == null || result.Expired)
                    return null;

                return result.Value;
            }
        }

        public override void Remove(object key)
        {
            lock (_itemStore.SyncRoot)
            {
                _itemStore.Remove(key);
            }
        }

        public override void RemoveAll(ICollection keys)
        {
            lock (_itemStore.SyncRoot)
            {
                foreach (var itemKey in keys)
                    _itemStore.Remove(itemKey);
            }
        }
    }
}
