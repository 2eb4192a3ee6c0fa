namespace GalraRo.Core
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// Truncar._ called on the value.
        /// </summary>
        public static double Truncar(this double valor, int casasDecimais = 2) => Core.Truncar._(valor, casasDecimais);
    }
}
