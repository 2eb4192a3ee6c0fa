using System;
using GalraRo.Core.Exceptions;

namespace GalraRo.Core.Validators
{
    /// <summary>
    /// Checks a period: it is valid unless both dates are given and the first is after the second.
    /// An invalid period throws with the given message, or returns false when the message is empty.
    /// </summary>
    public static class DateValidator
    {
        public static bool ValidarDataInicialDataFinal(DateTime? dataInicial, DateTime? dataFinal, string mensagem)
        {
            if (!dataInicial.HasValue || !dataFinal.HasValue || dataInicial.Value <= dataFinal.Value)
                return true;
            if (!string.IsNullOrEmpty(mensagem))
                throw new DomainLayerException(mensagem);
            return false;
        }
    }
}
