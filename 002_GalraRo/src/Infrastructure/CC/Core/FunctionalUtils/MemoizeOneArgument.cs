using System;
using System.Collections.Generic;

namespace GalraRo.Infrastructure.CC.Core.FunctionalUtils
{
    /// <summary>
    /// Caches one result per argument value for the lifetime of this instance.
    /// </summary>
    public class MemoizeOneArgument<A, R>
    {
        Func<A, R> fn;
        /// <summary>
        /// Plain Dictionary, so concurrent calls are not synchronized and a null argument cannot be
        /// used as a key.
        /// </summary>
        Dictionary<A, R> Cache { get; set; }

        public MemoizeOneArgument(Func<A, R> fn)
        {
            this.fn = fn;
            this.Cache = new Dictionary<A, R>();
        }

        /// <summary>
        /// Memoize function, converting a call/map Function into a memoizeOneArgument Function.
        /// Example: 
        ///   Func<int, int> incrementar = (x) => x + 1; 
        ///   var incrementarFn = new MemoizeOneArgument<int, int>(incrementar).Memoize();
        /// </summary>
        /// <returns></returns>
        public Func<A, R> Memoize()
        {
            return (A a) =>
            {
                var r = default(R);
                // A hit returns the stored result, so fn runs at most once per distinct argument
                // in single-threaded use.
                if (this.Cache.TryGetValue(a, out r)) return r;

                r = fn(a);
                this.Cache.Add(a, r);

                return r;
            };
        }
    }
}
