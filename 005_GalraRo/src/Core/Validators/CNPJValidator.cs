using System.Linq;

namespace GalraRo.Core.Validators
{
    /// <summary>
    /// CNPJ (company taxpayer number) check: 14 digits, not all equal, with both check digits
    /// right; a mask in the text is ignored.
    /// </summary>
    public static class CNPJValidator
    {
        public static bool Validate(string cnpj)
        {
            var digitos = DocumentoValidator.Digitos(cnpj);
            return digitos.Length == 14 && digitos.Distinct().Count() > 1
                   && DocumentoValidator.DigitoVerificador(digitos, 12, new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }) == digitos[12]
                   && DocumentoValidator.DigitoVerificador(digitos, 13, new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }) == digitos[13];
        }

        /// <summary>
        /// 14 digits as 00.000.000/0000-00.
        /// </summary>
        public static string FormatarCnpj(string cnpj) => Comum.Extensions.FormatCNPJ(cnpj);
    }
}
