using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GalraRo.Core.Enums;

namespace GalraRo.Core
{
    public static class StringExtensions
    {
        /// <summary>
        /// The first tamanho characters, or the whole text when it is shorter; null stays null.
        /// </summary>
        public static string Left(this string texto, int tamanho) =>
            texto == null || texto.Length <= tamanho ? texto : texto.Substring(0, tamanho);

        /// <summary>
        /// CPF/CNPJ with its mask (dots, slash, dash, spaces) taken away.
        /// </summary>
        public static string RemoveFormatacaoCpfCNpj(this string cpfCnpj) =>
            new string(cpfCnpj.Where(c => !".-/ ".Contains(c)).ToArray());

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
