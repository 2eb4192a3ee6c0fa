using System;
using System.Runtime.Serialization;
using GalraRo.Core.Exceptions;

namespace GalraRo.Core.Services.Exceptions
{
    /// <summary>
    /// Fault detail every WCF operation declares: the exception's type name and message, and for
    /// domain exceptions its level, messages and data (as JSON with its type name).
    /// </summary>
    [DataContract]
    public class GenericFaultException
    {
        [DataMember] public string Type { get; set; }
        [DataMember] public string Message { get; set; }
        [DataMember] public ErrorLevel Level { get; set; }
        [DataMember] public string DomainData { get; set; }
        [DataMember] public string DomainDataType { get; set; }
        [DataMember] public string WarnMessage { get; set; }
        [DataMember] public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Any failure of a service call that is not a domain or session error, with the original as
    /// inner exception.
    /// </summary>
    [Serializable]
    public class GenericException : Exception
    {
        public GenericException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
