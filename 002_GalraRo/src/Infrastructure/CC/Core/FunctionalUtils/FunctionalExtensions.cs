using System;

namespace GalraRo.Infrastructure.CC.Core.FunctionalUtils
{
    /// <summary>
    /// Pipe passes a value on to a function (giving its result) or to an action (giving the value
    /// back), so calls read left to right.
    /// </summary>
    public static class FunctionalExtensions
    {
        public static R Pipe<T, R>(this T value, Func<T, R> fn) => fn(value);

        public static T Pipe<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }
    }
}
