/*
 * Compares two dotted version strings and returns -1, 0 or +1. Each side becomes a four-part
 * Version, and any missing part counts as zero.
 */
using System;
using System.Linq;

namespace GalraRo.Core
{
    public class CompararVersaoSemantica
    {
        /// <summary>
        /// V1 == V2 -> 0
        /// V1  > V2 -> +1
        /// V1  < V2 -> -1
        /// Exemplos:
        ///    1.0.0.0 == 1.0.0.0 -> 0
        ///    2     > 1.9.9.9    -> +1
        ///    1.9.9 > 1.9.8      -> +1
        /// </summary>
        public static int _(string versao1, string versao2)
        {
            Func<string, Version> toVersion = (versao) =>
            {
                // Empty segments are dropped, so "1..2" reads as 1.2 and null or blank reads as
                // 0.0.0.0. A non-numeric part makes int.Parse throw. Parts beyond the fourth are
                // ignored.
                var partes = (versao ?? "").Trim().Trim((char)65279).Trim().Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Select((p) => int.Parse(p)).ToArray();
                var major = partes.Length > 0 ? partes[0] : 0;
                var minor = partes.Length > 1 ? partes[1] : 0;
                var build = partes.Length > 2 ? partes[2] : 0;
                var revision = partes.Length > 3 ? partes[3] : 0;
                
                return new Version(major, minor, build, revision);
            };

            return Math.Sign(toVersion(versao1).CompareTo(toVersion(versao2)));
        }
    }
}
