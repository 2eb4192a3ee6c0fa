/*
 * Checks the listing of an order's lost quotations, newest first, and the not-found error for an
 * order that has none.
 */
using System;
using System.Linq;
using GalraRo.Venda.Contratos.CotacoesPerdidas;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class PerdaCotacaoServiceHostTests
    {
        private readonly HostFixture _banco;

        public PerdaCotacaoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void TheOrdersLostQuotationsAreListedNewestFirstAndNoneIsNotFound()
        {
            // No customer: loading one runs ClienteMap's formulas, which compare COMUNICACAO.RTIPO (text) with a number.
            _banco.Inserir("perdvencad", "id, numped, concor, datamov, motivo, codclie", 1121, 1120, "Rival A", new DateTime(2026, 1, 2), "M1", DBNull.Value);
            // Dated one day after 1121, so it must come first.
            _banco.Inserir("perdvencad", "id, numped, concor, datamov, motivo, codclie", 1122, 1120, "Rival B", new DateTime(2026, 1, 3), "M1", DBNull.Value);

            // The two rows of order 1120 come back as 1122 then 1121, ordered by their datamov.
            Assert.Equal("1122 Rival B,1121 Rival A", HostFixture.Chamar<IPerdaCotacaoService>(s => string.Join(",",
                s.ListarCotacoesPerdidas(new FiltrosCotacaoPerdidaContract { NumeroPedido = 1120, NumeroPagina = 1, TamanhoPagina = 10 })
                    .Entities.Select(c => c.Codigo + " " + c.NomeConcorrente))));
            // Order 1129 has no row, and the listing throws RegisterNotFoundException instead of
            // answering an empty page.
            Assert.StartsWith("RegisterNotFoundException", HostFixture.Chamar<IPerdaCotacaoService>(s =>
                s.ListarCotacoesPerdidas(new FiltrosCotacaoPerdidaContract { NumeroPedido = 1129, NumeroPagina = 1, TamanhoPagina = 10 }).RowsCount.ToString()));
        }
    }
}
