/*
 * GetCurrencyInWords splits the amount into whole reais and centavos and spells each part with
 * Inteiro. Inteiro breaks a number into three-digit groups and passes each group to Centena, which
 * spells hundreds, tens and units. The word tables below are indexed directly by digit values.
 */
using System;
using System.Collections.Generic;

namespace GalraRo.Core.Globalization
{
    /// <summary>
    /// Writes an amount of money in Brazilian Portuguese words, e.g. 1250.5 as
    /// "mil duzentos e cinquenta reais e cinquenta centavos".
    /// </summary>
    public class CurrencyConverterPtBR
    {
        private static readonly string[] Unidades = { "zero", "um", "dois", "três", "quatro", "cinco", "seis", "sete", "oito", "nove", "dez", "onze", "doze", "treze", "quatorze", "quinze", "dezesseis", "dezessete", "dezoito", "dezenove" };
        private static readonly string[] Dezenas = { "", "", "vinte", "trinta", "quarenta", "cinquenta", "sessenta", "setenta", "oitenta", "noventa" };
        private static readonly string[] Centenas = { "", "cento", "duzentos", "trezentos", "quatrocentos", "quinhentos", "seiscentos", "setecentos", "oitocentos", "novecentos" };
        /// <summary>
        /// Has one row per power of a thousand, from units up to bilhão; column 0 is the singular
        /// form, used when the group is exactly 1, and column 1 is the plural.
        /// </summary>
        private static readonly string[,] Escalas = { { "", "" }, { "mil", "mil" }, { "milhão", "milhões" }, { "bilhão", "bilhões" } };

        public string GetCurrencyInWords(decimal valor)
        {
            // Drops the sign and rounds to two places, so the centavos below come out as an exact
            // whole number; with the default to-even rounding, 2.345 gives 2.34.
            valor = Math.Round(Math.Abs(valor), 2);
            var reais = (long)Math.Truncate(valor);
            var centavos = (int)((valor - reais) * 100);

            var partes = new List<string>();
            // Exactly one gives "real", and a whole number of millions takes "de reais", so
            // 2000000 gives "dois milhões de reais".
            if (reais > 0)
                partes.Add(Inteiro(reais) + (reais == 1 ? " real" : (reais % 1000000 == 0 ? " de reais" : " reais")));
            // Centavos are always spelled when there are no reais, so 0 gives "zero centavos" and
            // 0.01 gives "um centavo".
            if (centavos > 0 || reais == 0)
                partes.Add(Inteiro(centavos) + (centavos == 1 ? " centavo" : " centavos"));
            return string.Join(" e ", partes);
        }

        private static string Inteiro(long numero)
        {
            if (numero == 0)
                return Unidades[0];

            // Groups of three digits from the highest; a lower group joins with "e" when it is
            // below a hundred or a round hundred ("mil e cem", "mil duzentos e dez").
            var texto = string.Empty;
            var divisor = 1000000000L;
            for (var escala = 3; escala >= 0; escala--, divisor /= 1000)
            {
                // Isolates the three digits for this scale; for 1250, divisor 1000 yields group 1
                // and divisor 1 yields 250.
                var grupo = (int)(numero / divisor % 1000);
                if (grupo == 0)
                    continue;
                // A lone thousand reads "mil" rather than "um mil"; other groups spell the group
                // and then the scale word, where Escalas[0] adds nothing, so group 2 at escala 2
                // gives "dois milhões".
                var parte = (escala == 1 && grupo == 1 ? string.Empty : Centena(grupo) + " ") + Escalas[escala, grupo == 1 ? 0 : 1];
                if (texto.Length > 0)
                    texto += grupo < 100 || grupo % 100 == 0 ? " e " : " ";
                texto += parte.Trim();
            }
            return texto;
        }

        private static string Centena(int numero)
        {
            // Exactly one hundred is "cem", while 101 to 199 start with "cento", as in "cento e
            // um".
            if (numero == 100)
                return "cem";
            var partes = new List<string>();
            if (numero >= 100)
                partes.Add(Centenas[numero / 100]);
            var resto = numero % 100;
            // From twenty up, the tens and the units are separate words joined by "e", so 45 gives
            // "quarenta e cinco"; below twenty, Unidades holds the whole word.
            if (resto >= 20)
            {
                partes.Add(Dezenas[resto / 10]);
                if (resto % 10 > 0)
                    partes.Add(Unidades[resto % 10]);
            }
            else if (resto > 0)
                partes.Add(Unidades[resto]);
            return string.Join(" e ", partes);
        }
    }
}
