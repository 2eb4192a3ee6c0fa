using System;

namespace GalraRo.Infrastructure.CC.Core.FunctionalUtils
{
    /// <summary>
    /// No op :)
    /// This action is useful in Pipe method, when you want to return the value itself to avoid NullException.
    /// </summary>
    public class Nop
    {
        /// <summary>
        /// Shared empty action for callers that need a delegate which does nothing.
        /// </summary>
        static public Action _ = delegate () { return; };
    }
}
