using System.Linq;

namespace GalraRo.Core.Validators
{
    /// <summary>
    /// CPF (individual taxpayer number) check: 11 digits, not all equal, with both check digits
    /// right; a mask in the text is ignored.
    /// </summary>
    public static class CPFValidator
    {
        public static bool Validate(string cpf)
        {
            var digitos = DocumentoValidator.Digitos(cpf);
            return digitos.Length == 11 && digitos.Distinct().Count() > 1
                   && DocumentoValidator.DigitoVerificador(digitos, 9, new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 }) == digitos[9]
                   && DocumentoValidator.DigitoVerificador(digitos, 10, new[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 }) == digitos[10];
        }

        /// <summary>
        /// 11 digits as 000.000.000-00.
        /// </summary>
        public static string FormatarCpf(string cpf) => Comum.Extensions.FormatCPF(cpf);
    }
}
