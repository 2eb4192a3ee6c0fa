/*
 * Extension helpers that format quantities and prices as strings, with the number of decimals
 * taken from system parameters. Truncar cuts a value to a fixed number of decimals without
 * rounding.
 */
using GalraRo.Entidades.Comum;
using System;

namespace GalraRo.Utils
{
    public static class OrcamentoUtil
    {
        /// <summary>
        /// Formata valor da quantidade conforme configuração de casas decimais.
        /// Formatando o valor de qualquer forma que seja, pode acabar comprometendo o cálculo da venda.
        /// Ex: quantidade: 10.55 e preço unitário: 35, com a quantidade formatada e 4 casas decimais
        ///     ficará: 10.0000 e o preço total ficará 350.00.
        ///     
        /// Sendo assim, devemos removermos a mascara de formatação ao salvar no orçamento.
        /// </summary>
        public static string FormatarQuantidade(this double quantidade)
        {
            string mascara = Parametro.Obter("ORCAMENTO_MASCARA_QUANTIDADE");
            // The decimal count is the number of characters after the first comma of the mask; no
            // comma gives 0, and a missing or empty mask gives 2. Example: in mask "0,000" the
            // comma is at index 1, so 5 - 2 = 3 and 10.55 becomes "10.550" (separator per current
            // culture).
            int casasDecimais = (!String.IsNullOrEmpty(mascara) ? (mascara.IndexOf(",") != -1 ? mascara.Length - (mascara.IndexOf(",") + 1) : 0) : 2);

            return quantidade.ToString(String.Format("F{0}", casasDecimais));
        }

        /// <summary>
        /// Formata valor de preço unitario
        /// 
        /// Formatando o valor de qualquer forma que seja, pode acabar comprometendo o cálculo da venda.
        /// Ex: preço unitario: 35.55856 e quantidade: 10.0, com o preço unitário formatado e 2 casas decimais
        ///     ficará: 35.59 e o preço total ficará 355.90. Valor que difere de 355.59 - valor correto da compra
        /// 
        /// Sendo assim, devemos removermos a mascara de formatação ao salvar no orçamento.
        /// </summary>
        public static string FormatarPrecoVenda(this double preco)
        {
            int casasDecimais = Parametro.Obter<int>("CASAS_DECIMAIS_PRECO_VENDA");
            // There are never fewer than 2 decimals: a parameter of 0 or 1 still yields F2, while
            // 4 yields F4.
            return preco.ToString(String.Format("F{0}", Math.Max(casasDecimais, 2)));
        }

        public static string FormatarPrecoCompra(this double preco)
        {
            // Follows the same rule as FormatarPrecoVenda, using the NDECPRUNIE parameter.
            int casasDecimais = Parametro.Obter<int>("NDECPRUNIE");
            return preco.ToString(String.Format("F{0}", Math.Max(casasDecimais, 2)));
        }

        /// <summary>
        /// Truncar o valor em casa decimal especificado por parâmetro
        /// </summary>
        public static double Truncar(double valor, int casaDecimal)
        {
            int returnValue = 0;

            // Values 1 to 5 map to 10^n; any other value, including 0 or negatives, falls back to
            // 2 decimals.
            switch (casaDecimal)
            {
                case 1:
                    returnValue = 10;
                    break;

                case 2:
                    returnValue = 100;
                    break;

                case 3:
                    returnValue = 1000;
                    break;

                case 4:
                    returnValue = 10000;
                    break;

                case 5:
                    returnValue = 100000;
                    break;

                default:
                    returnValue = 100;
                    break;
            }

            // Multiplies in decimal, drops the fraction toward zero, then divides back. Example:
            // 35.55856 with 2 gives 3555.856, truncated to 3555, so 35.55; -1.239 gives -1.23. A
            // double outside decimal's range, or NaN, makes the cast throw OverflowException.
            return (double)(Math.Truncate(returnValue * (decimal)valor) / returnValue);
        }

    }
}
