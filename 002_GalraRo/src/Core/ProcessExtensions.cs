using System.Diagnostics;
using System.IO;

namespace GalraRo.Core
{
    public static class ProcessExtensions
    {
        /// <summary>
        /// The command line the process was started with (from /proc), or null where it cannot be
        /// read.
        /// </summary>
        public static string GetCommandLine(this Process process)
        {
            var arquivo = $"/proc/{process.Id}/cmdline";
            return File.Exists(arquivo) ? File.ReadAllText(arquivo).Replace('\0', ' ').Trim() : null;
        }
    }
}
