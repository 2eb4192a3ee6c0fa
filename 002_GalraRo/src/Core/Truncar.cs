using System;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;

namespace GalraRo.Core
{
    public class Truncar
    {
        public static double _(double valor, int casasDecimais = 2)
        {
            // The product is truncated toward zero as a double, then scaled back.
            return (valor * Math.Pow(10, casasDecimais))
                .Pipe(x => Math.Truncate(x))
                .Pipe(x => x / Math.Pow(10, casasDecimais));
        }
    }
}
