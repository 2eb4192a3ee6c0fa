/*
 * Exception subclass whose only constructor passes a message string to the base Exception.
 */
using System;

namespace GalraRo.Integracao.Fenix
{
    public class FenixCallException: Exception
    {
        public FenixCallException(string message) : base(message) {}
    }
}
