/*
 * Lets a FenixException, which is not itself an Exception, be thrown and caught with its details.
 */
using System;

namespace GalraRo.Integracao.Fenix
{
    public class FenixExceptionWrapper : Exception
    {
        public FenixException FenixException { get; set; }

        public FenixExceptionWrapper(FenixException fenixException)
        {
            FenixException = fenixException;
        }
    }
}
