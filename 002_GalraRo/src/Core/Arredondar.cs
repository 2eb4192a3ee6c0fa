/*
 * Rounds a double to the given decimal places, two by default, with halves going away from zero.
 */
using System;

namespace GalraRo.Core
{
    public class Arredondar
    {
        public static double _(double valor, int casasDecimais = 2)
        {
            return Math.Round(valor, casasDecimais, MidpointRounding.AwayFromZero);
        }
    }
}
