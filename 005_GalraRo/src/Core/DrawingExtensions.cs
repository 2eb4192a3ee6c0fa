using System.Drawing;

namespace GalraRo.Core
{
    public static class DrawingExtensions
    {
        /// <summary>
        /// The colour as #RRGGBB.
        /// </summary>
        public static string ToHex(this Color cor) => $"#{cor.R:X2}{cor.G:X2}{cor.B:X2}";
    }
}
