/*
 * Checks that ConsultarControleDeExclusividade returns the lock held on a record. One
 * controleexclusividade row is seeded for table PEDICLICAD and oid "3980", then the lookup by the
 * same two keys is formatted into one string.
 */
using System;
using GalraRo.Comum.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ControleExclusividadeServiceHostTests
    {
        private readonly HostFixture _banco;

        public ControleExclusividadeServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ConsultarControleDeExclusividadeReturnsTheLockHeldOnTheRecord()
        {
            // oidtabela is a string, "3980", the same form the lookup passes. The documento column
            // is not among the fields checked.
            _banco.Executar("insert into controleexclusividade (oidtabela, nometabela, documento, rsessaoaplicativo, nomeestacao, dtinicio) values (@p0, 'PEDICLICAD', 'PED', 3981, 'EST3980', @p1)",
                "3980", new DateTime(2026, 12, 1, 10, 0, 0));

            Assert.Equal("3980|PEDICLICAD|3981|EST3980|2026-12-01 10:00", HostFixture.Chamar<IControleExclusividadeService>(s =>
            {
                var c = s.ConsultarControleDeExclusividade("3980", "PEDICLICAD");
                // DtInicio is formatted with an explicit pattern without seconds, so the expected
                // text names only the date, hour and minute.
                return string.Join("|", c.OidTabela, c.NomeTabela, c.SessaoAplicativo, c.NomeEstacao, c.DtInicio.ToString("yyyy-MM-dd HH:mm"));
            }));
        }
    }
}
