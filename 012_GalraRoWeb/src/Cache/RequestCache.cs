/*
 * Memoizes function results per web request: each request's ID, read from HttpContext.Items,
 * selects its own inner dictionary inside a static outer dictionary. IniciarCache must run within
 * the request before Cachear to create that inner dictionary, and FinalizarCache drops it
 * afterwards. Outside a request, or with request caching disabled in the config, Cachear simply
 * calls the function.
 */
using System;
using System.Web;
using System.ServiceModel;
using System.Collections.Concurrent;
using GalraRo.Core;
using GalraRo.Core.Logging;

namespace GalraRo.Web.Cache
{
    public class RequestCache
    {
        // O cache nesta estrutura eh guardado por request do HttpContext.Items
        private static ConcurrentDictionary<String, ConcurrentDictionary<String, object>> cache;
        private static bool desativar;

        static RequestCache()
        {
            cache = new ConcurrentDictionary<string, ConcurrentDictionary<string, object>>();
            desativar = !CacheConfig.CacheRequisicaoAtivado;
        }

        private static String requestId()
        {
            // Only a string stored under "x-RequestId" counts; any other value, or no current
            // context, yields null.
            if (HttpContext.Current?.Items["x-RequestId"] is String) // Caso seja uma requisição web
                return HttpContext.Current.Items["x-RequestId"] as String;
            return null;
        }

        public static R Cachear<A, R>(A a, Func<R> fn)
        {
            var log = new LogMU("RequestCache");
            String key = String.Format("{0}.{1}.{2}", fn.Method.DeclaringType.FullName, fn.Method.Name, a);
            
            // Verfica se eh um request, se nao o for, apenas retorna o valor da funcao, sem caches
            if (string.IsNullOrEmpty(requestId()) || desativar)
                return fn();

            // The indexer throws KeyNotFoundException if IniciarCache was not called for this
            // request ID.
            var dic = cache[requestId()];
            if (dic.ContainsKey(key) && !desativar)
            {
                if (CacheConfig.LogarOperacoesCacheRequisicao)
                    log.Debug("CACHE HIT " + key);
                return (R)dic[key];
            }
            dic[key] = fn();
            if (CacheConfig.LogarOperacoesCacheRequisicao)
                log.Debug("CACHE MISS " + key);
            return (R)dic[key];
            
        }

        public static R Cachear<R>(Func<R> fn)
        {
            // Passes an empty string as the argument, so the key ends in a trailing dot.
            return Cachear("", fn);
        }

        public static void IniciarCache()
        {
            if (!string.IsNullOrEmpty(requestId()) && !desativar)  // So inicia se houver uma requisicao
                cache[requestId()] = new ConcurrentDictionary<string, object>();
        }

        public static void FinalizarCache()
        {
            if (!string.IsNullOrEmpty(requestId()) && !desativar)  // So finaliza se houver uma requisicao
            {
                ConcurrentDictionary<String, object> waste;
                // TryRemove does not throw for an ID whose cache was never started.
                cache.TryRemove(requestId(), out waste);
            }
        }
    }
}
