using System;
using System.Diagnostics;

namespace GalraRo.Core.Performance
{
    public static class MeasureExecutionTime
    {
        /// <summary>
        /// Runs the action and gives the milliseconds it took.
        /// </summary>
        public static long Execute(Action action)
        {
            var relogio = Stopwatch.StartNew();
            action();
            return relogio.ElapsedMilliseconds;
        }
    }
}
