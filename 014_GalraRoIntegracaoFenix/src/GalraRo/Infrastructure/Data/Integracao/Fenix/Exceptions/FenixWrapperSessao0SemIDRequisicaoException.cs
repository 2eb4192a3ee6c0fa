/*
 * A parameterless exception that carries no message or data of its own.
 */
using System;

namespace GalraRo.Infrastructure.Data.Integracao.Fenix.Exceptions
{
    public class FenixWrapperSessao0SemIDRequisicaoException : Exception
    {
        public FenixWrapperSessao0SemIDRequisicaoException() { }
    }
}
