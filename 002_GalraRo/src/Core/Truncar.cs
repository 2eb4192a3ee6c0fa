using System;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;

namespace GalraRo.Core
{
    public class Truncar
    {
        public static double _(double valor, int casasDecimais = 2)
        {
            // The product is cast to int, so values whose scaled form exceeds int range do not
            // give a correct result.
            return (valor * Math.Pow(10, casasDecimais))
                .Pipe(x => (int)Math.Truncate(x))
                .Pipe(x => x / Math.Pow(10, casasDecimais));
        }
    }
}
