/*
 * Defines an exception that carries a message and an inner exception to its base, plus an
 * arbitrary object exposed through the settable Instance property.
 */
using GalraRo.Core.Exceptions;
using System;

namespace GalraRo.Integracao.Fenix.Exceptions
{
    public class InicializarInstanciaException : DomainLayerException
    {
        #region Construtor
        public InicializarInstanciaException(string message, Exception innerException, Object instance)
            : base(message, innerException)
        {
            // The object is stored as given; null is accepted, and the property can be reassigned
            // after construction.
            Instance = instance;
        }
        #endregion

        #region Métodos e Propriedades Públicas
        public Object Instance { get; set; }
        #endregion
    }
}
