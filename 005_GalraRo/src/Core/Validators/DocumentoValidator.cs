using System.Linq;
using GalraRo.Comum;

namespace GalraRo.Core.Validators
{
    /// <summary>
    /// Modulo-11 check digit shared by the CPF and CNPJ checks.
    /// </summary>
    internal static class DocumentoValidator
    {
        internal static string Digitos(string texto) => texto.GetOnlyNumbers() ?? string.Empty;

        internal static char DigitoVerificador(string digitos, int quantidade, int[] pesos)
        {
            var resto = Enumerable.Range(0, quantidade).Sum(i => (digitos[i] - '0') * pesos[i]) % 11;
            return (char)('0' + (resto < 2 ? 0 : 11 - resto));
        }
    }
}
