using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GalraRo.Core.Enums;

namespace GalraRo.Core
{
    /// <summary>
    /// Conversions of loose values (config text, boxed numbers, cells): null and blank text give
    /// zero or false; other values go through System.Convert with the current culture. And small
    /// text helpers.
    /// </summary>
    public static class StringExtensions
    {
        public static int ToInt32(this object value) => Vazio(value) ? 0 : Convert.ToInt32(value);
        public static long ToInt64(this object value) => Vazio(value) ? 0 : Convert.ToInt64(value);
        public static short ToShort(this object value) => Vazio(value) ? (short)0 : Convert.ToInt16(value);
        public static double ToDouble(this object value) => Vazio(value) ? 0 : Convert.ToDouble(value);
        public static decimal ToDecimal(this object value) => Vazio(value) ? 0 : Convert.ToDecimal(value);
        public static bool ToBoolean(this object value) => !Vazio(value) && Convert.ToBoolean(value);

        private static bool Vazio(object value) => value == null || value is DBNull || (value is string text && string.IsNullOrWhiteSpace(text));

        /// <summary>
        /// The items joined by the separator; with ignorarVazios, null and blank items are left out.
        /// </summary>
        public static string Join(this IEnumerable<string> items, string separador, bool ignorarVazios = false) =>
            string.Join(separador, ignorarVazios ? items.Where(i => !string.IsNullOrWhiteSpace(i)) : items);

        /// <summary>
        /// The first tamanho characters, or the whole text when it is shorter; null stays null.
        /// </summary>
        public static string Left(this string texto, int tamanho) =>
            texto == null || texto.Length <= tamanho ? texto : texto.Substring(0, tamanho);

        /// <summary>
        /// CPF/CNPJ without its mask: the digits only; null stays null.
        /// </summary>
        public static string RemoveFormatacaoCpfCNpj(this string cpfCnpj) =>
            cpfCnpj == null ? null : new string(cpfCnpj.Where(char.IsDigit).ToArray());

        /// <summary>
        /// True when the text has only digits.
        /// </summary>
        public static bool IsNumeric(this string texto) => !string.IsNullOrEmpty(texto) && texto.All(char.IsDigit);

        /// <summary>
        /// Puts each variable's value in place of its key ("[NOME]") in the text.
        /// </summary>
        public static string ReplaceVariables(this string texto, IDictionary<string, string> variaveis) =>
            variaveis == null ? texto : variaveis.Aggregate(texto, (atual, variavel) => atual.Replace(variavel.Key, variavel.Value));

        /// <summary>
        /// Converts a stored text to T: an enum by its StringValue code (or member name), other
        /// types by Convert; an empty text gives default(T).
        /// </summary>
        public static T Cast<T>(this string valor)
        {
            if (string.IsNullOrEmpty(valor))
                return default;

            var tipo = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (tipo.IsEnum)
                return (T)(EnumHelper.GetItemByValue(tipo, valor) ?? Enum.Parse(tipo, valor));
            return (T)Convert.ChangeType(valor, tipo, CultureInfo.InvariantCulture);
        }
    }
}
