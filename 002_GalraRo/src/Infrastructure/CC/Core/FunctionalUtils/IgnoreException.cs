using System;
using GalraRo.Core;

namespace GalraRo.Infrastructure.CC.Core.FunctionalUtils
{
    /// <summary>
    /// Runs code whose failure does not matter: an exception is swallowed (a function then gives
    /// its default value).
    /// </summary>
    public static class IgnoreException
    {
        public static void _(Action action) => TryOrGet._(() => { action(); return true; }, false);

        public static T _<T>(Func<T> fn) => TryOrGet._(fn, default(T));

        public static T _<T>(Func<T> fn, T valorPadrao) => TryOrGet._(fn, valorPadrao);
    }
}
