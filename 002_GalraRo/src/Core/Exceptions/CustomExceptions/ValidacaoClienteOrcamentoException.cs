using System;

namespace GalraRo.Core.Exceptions.CustomExceptions
{
    /// <summary>
    /// The customer of the quotation failed validation; DomainData carries what failed.
    /// </summary>
    [Serializable]
    public class ValidacaoClienteOrcamentoException : DomainLayerException
    {
    }
}
