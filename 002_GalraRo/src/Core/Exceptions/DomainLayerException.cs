using System;

namespace GalraRo.Core.Exceptions
{
    /// <summary>
    /// How a domain message is shown to the user.
    /// </summary>
    public enum ErrorLevel
    {
        Error,
        Warn,
        Info,
        Alerta
    }

    /// <summary>
    /// A business rule refused the operation; Message is meant for the user and DomainData may
    /// carry the data the screen needs to show it.
    /// </summary>
    [Serializable]
    public class DomainLayerException : Exception
    {
        public DomainLayerException()
        {
        }

        public DomainLayerException(string message) : base(message)
        {
        }

        public DomainLayerException(string message, object domainData) : base(message)
        {
            DomainData = domainData;
        }

        public DomainLayerException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Throws with the domain object turned into the contract T the screen expects.
        /// </summary>
        public static void Throw<T>(string message, object domainData) =>
            throw new DomainLayerException(message, domainData.Transform<T>());

        public ErrorLevel Level { get; set; }
        public object DomainData { get; set; }
        public string ErrorMessage { get; set; }
        public string WarnMessage { get; set; }
    }

    /// <summary>
    /// The searched record does not exist.
    /// </summary>
    [Serializable]
    public class RegisterNotFoundException : DomainLayerException
    {
        public RegisterNotFoundException() : base("Registro não encontrado.")
        {
        }

        public RegisterNotFoundException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// User or password refused at sign-in.
    /// </summary>
    [Serializable]
    public class AuthenticationFailureException : DomainLayerException
    {
        public AuthenticationFailureException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A failure of the service layer, shown to the caller with its message.
    /// </summary>
    [Serializable]
    public class ServiceLayerException : Exception
    {
        public ServiceLayerException(string message) : base(message)
        {
        }

        public ServiceLayerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The user's session no longer exists; the caller must sign in again.
    /// </summary>
    [Serializable]
    public class SessionExpiredException : Exception
    {
        public SessionExpiredException() : base("Sessão expirada.")
        {
        }
    }

    /// <summary>
    /// No object is registered in the container under the asked id.
    /// </summary>
    [Serializable]
    public class ObjectNotFoundException : Exception
    {
        public ObjectNotFoundException(string objectId) : base($"Objeto não encontrado: {objectId}")
        {
        }
    }

    /// <summary>
    /// Base of the technical exceptions that carry only a message.
    /// </summary>
    [Serializable]
    public class BaseException : Exception
    {
        public BaseException(string message) : base(message)
        {
        }

        public BaseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
