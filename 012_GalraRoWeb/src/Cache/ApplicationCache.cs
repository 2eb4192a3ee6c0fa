/*
 * Memoizes function results process-wide in one static dictionary that nothing here clears; when
 * application caching is off in the config, Cachear just calls the function.
 */
using GalraRo.Core;
using GalraRo.Core.Logging;
using System;
using System.Collections.Concurrent;

namespace GalraRo.Web.Cache
{
    public class ApplicationCache
    {
        private static ConcurrentDictionary<string, object> cache;
        private static bool desativar;

        static ApplicationCache()
        {
            cache = new ConcurrentDictionary<string, object>();
            desativar = !CacheConfig.CacheAplicacaoAtivado;
        }

        public static R Cachear<A,R>(A a, Func<R> fn)
        {

            var log = new LogMU("ApplicationCache.Cacher");

            // Captured variables are not part of the key, so a lambda reused with different
            // captures returns the first cached result unless the argument a tells them apart.
            String key = String.Format("{0}.{1}.{2}", fn.Method.DeclaringType.FullName, fn.Method.Name, a);
            if (desativar)
                return fn();
            if (cache.ContainsKey(key))
                return (R)cache[key];
            cache[key] = fn();
            return (R)cache[key];
        }

        public static R Cachear<R>(Func<R> fn)
        {
            return Cachear<int,R>(0, fn);
        }

    }
}
