/*
 * Checks that ListarConcorrentes lists only the competitors whose flag matches the
 * UTILIZAR_CONCORRENTE_POR_CLASSIFICACAO parameter. The parameter is set to "S", one competitor
 * with each flag is seeded, and only the matching name is expected back.
 */
using System.Linq;
using GalraRo.Empresa.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ConcorrenteServiceHostTests
    {
        private readonly HostFixture _banco;

        public ConcorrenteServiceHostTests(HostFixture banco) => _banco = banco;

        // The competitors listed are those whose flag matches the parameter UTILIZAR_CONCORRENTE_POR_CLASSIFICACAO.
        [Fact]
        public void ListarConcorrentesListsTheCompetitorsOfTheParametersKind()
        {
            _banco.Parametro(72010, "UTILIZAR_CONCORRENTE_POR_CLASSIFICACAO", "S");
            // One competitor is flagged 'N' and one 'S'. With the parameter at "S", only 7202
            // should be listed.
            _banco.Executar("insert into concorrente_v (oid, nome, utilizar_concorrente_por_classificacao) values (@p0, @p1, 'N'), (@p2, @p3, 'S')",
                7201, "Concorrente 7201", 7202, "Concorrente 7202");

            Assert.Equal("Concorrente 7202", HostFixture.Chamar<IConcorrenteService>(s => string.Join(",", s.ListarConcorrentes().Select(c => c.Nome))));
        }
    }
}
