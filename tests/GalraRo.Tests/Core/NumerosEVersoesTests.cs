/*
 * Pins down the numeric and version helpers: midpoint rounding away from zero with two places by
 * default, truncation that drops digits without rounding, numeric part-by-part comparison of
 * dotted versions, and a fallback value when a function throws.
 */
using System;
using GalraRo.Core;
using Xunit;

namespace GalraRo.Tests.Core
{
    public class NumerosEVersoesTests
    {
        [Theory]
        [InlineData(2.5, 0, 3)]
        [InlineData(-2.5, 0, -3)]
        [InlineData(10.125, 2, 10.13)]
        [InlineData(1.2345, 2, 1.23)]
        public void ArredondarLevaOPontoMedioParaLongeDoZero(double valor, int casas, double esperado) =>
            Assert.Equal(esperado, Arredondar._(valor, casas));

        [Fact]
        public void ArredondarUsaDuasCasasPorPadrao() => Assert.Equal(10.13, Arredondar._(10.125));

        [Theory]
        [InlineData(1.239, 2, 1.23)]
        [InlineData(-1.239, 2, -1.23)]
        [InlineData(5.6789, 3, 5.678)]
        public void TruncarCortaSemArredondar(double valor, int casas, double esperado) =>
            Assert.Equal(esperado, Truncar._(valor, casas), 10);

        /// <summary>
        /// Scaled to two places, this value is about 3,000,000,012, which is above int.MaxValue,
        /// and the cut must still come out exact.
        /// </summary>
        [Fact]
        public void TruncarCortaValoresAlemDoLimiteDeInt() =>
            Assert.Equal(30000000.12, Truncar._(30000000.129), 10);

        /// <summary>
        /// Missing parts count as zero and parts compare as numbers, so "1.10" &gt; "1.9". A
        /// leading BOM and spaces are ignored, and null sorts below any version.
        /// </summary>
        [Theory]
        [InlineData("1.0.0.0", "1.0.0.0", 0)]
        [InlineData("2", "1.9.9.9", 1)]
        [InlineData("1.9.8", "1.9.9", -1)]
        [InlineData("1.10", "1.9", 1)]
        [InlineData("\uFEFF 1.2 ", "1.2.0.0", 0)]
        [InlineData(null, "0.0.0.1", -1)]
        public void CompararVersaoSemanticaComparaCadaParteComoNumero(string v1, string v2, int esperado) =>
            Assert.Equal(esperado, CompararVersaoSemantica._(v1, v2));

        [Fact]
        public void TryOrGetDevolveOValorOuOPadraoQuandoAFuncaoFalha()
        {
            Assert.Equal(7, TryOrGet._(() => 7, -1));
            Assert.Equal(-1, TryOrGet._<int>(() => throw new InvalidOperationException(), -1));
            Assert.Equal(-1, TryOrGet._(() => int.Parse("x"), -1));
        }
    }
}
