/*
 * String helpers for Brazilian tax IDs and text: telling CPF from CNPJ, formatting either from its
 * digits, keeping only digits, collapsing whitespace, replacing non-ASCII runs, and appending text
 * after an HTML line break unless it is already there.
 */
using GalraRo.Core.Validators;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace GalraRo.Comum
{
    public static class Extensions
    {
        /// <summary>
        /// Null or empty gives null. The CPF check runs before the CNPJ check, and a value that
        /// passes neither also gives null.
        /// </summary>
        public static TipoPessoa? ToTipoPessoa(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return default;
            else if (CPFValidator.Validate(value))
                return TipoPessoa.Fisica;
            else if (CNPJValidator.Validate(value))
                return TipoPessoa.Juridica;
            return default;
        }

        /// <summary>
        /// Only space, period and question mark split words, so tabs and commas do not: "Oi. Tudo
        /// bem?" counts 3.
        /// </summary>
        public static int WordCount(this String str)
        {
            return str.Split(new char[] { ' ', '.', '?' },
                             StringSplitOptions.RemoveEmptyEntries).Length;
        }
        public static string TrimNonAscii(this string value)
        {
            // Matches each run of characters outside printable ASCII (space through tilde) and
            // swaps the whole run for one space, so an accented letter followed by a tab becomes a
            // single space.
            var regex = "[^ -~]+";
            var objRegExPattern = new Regex(regex);
            return objRegExPattern.Replace(value, " ");
        }
        public static string TrimAndReduce(this string str)
        {
            return ConvertWhitespacesToSingleSpaces(str).Trim();
        }

        public static string ConvertWhitespacesToSingleSpaces(this string value)
        {
            return Regex.Replace(value, @"\s+", " ");
        }

        public static string ConcatenarComQuebraLinha(this string str0, string str1)
        {
            return str0.ConcatenarComQuebraLinhaPrivado(str1, "<BR>");
        }

        public static string ConcatenarComQuebraLinhaDupla(this string str0, string str1)
        {
            return str0.ConcatenarComQuebraLinhaPrivado(str1, "<BR><BR>");
        }

        public static string GetOnlyNumbers(this string value)
        {
            return value == null ? value : new string(value.Where(c => Char.IsDigit(c)).ToArray());
        }

        private static string ConcatenarComQuebraLinhaPrivado(this string str0, string str1, string quebraLinha)
        {
            var str = str0;
            // The containment check ignores case. If str0 already holds str1, or str1 is empty,
            // str0 is returned unchanged. A null str0 counts as empty.
            if (!(str0 ?? string.Empty).ToUpper().Contains(str1.ToUpper()))
            {
                // The break is added only between two texts, so a null or empty str0 yields just
                // str1.
                if (str != null && str != string.Empty)
                    str += quebraLinha;
                str += str1;
            }
            return str;
        }

        public static string FormatCpfCnpj(this string cnpjCpf)
        {
            if (string.IsNullOrEmpty(cnpjCpf)) return cnpjCpf;

            cnpjCpf = SemFormatacao(cnpjCpf.Trim());

            // After dots, dashes and slashes are removed, 14 or more characters are formatted as
            // CNPJ and anything shorter as CPF, which pads with leading zeros: 123456789 gives
            // 001.234.567-89.
            if (cnpjCpf.Length >= 14)
            {
                return FormatCNPJ(cnpjCpf);
            }
            else
            {
                return FormatCPF(cnpjCpf);
            }
        }

        public static string FormatCNPJ(string cnpj)
        {
            return System.Convert.ToUInt64(cnpj).ToString(@"00\.000\.000\/0000\-00");
        }

        public static string FormatCPF(string cpf)
        {
            return System.Convert.ToUInt64(cpf).ToString(@"000\.000\.000\-00");
        }

        private static string SemFormatacao(string codigo)
        {
            return codigo.Replace(".", string.Empty).Replace("-", string.Empty).Replace("/", string.Empty);
        }
    }
}
