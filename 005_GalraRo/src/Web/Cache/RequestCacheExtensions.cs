using System;

namespace GalraRo.Web.Cache
{
    /// <summary>
    /// RequestCache called on the key or on the function.
    /// </summary>
    public static class RequestCacheExtensions
    {
        public static R Cachear<A, R>(this A chave, Func<R> fn) => RequestCache.Cachear(chave, fn);

        public static R Cachear<R>(this Func<R> fn) => RequestCache.Cachear(fn);
    }
}
