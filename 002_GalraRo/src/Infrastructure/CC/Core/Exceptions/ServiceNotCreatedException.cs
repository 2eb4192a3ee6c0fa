using System;

namespace GalraRo.Infrastructure.CC.Core.Exceptions
{
    /// <summary>
    /// A service could not be created from the container or through WCF.
    /// </summary>
    [Serializable]
    public class ServiceNotCreatedException : Exception
    {
        public ServiceNotCreatedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
