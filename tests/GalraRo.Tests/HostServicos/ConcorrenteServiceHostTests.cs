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

        // The listing filters by the parameter UTILIZAR_CONCORRENTE_POR_CLASSIFICACAO, whose value is read by T-SQL
        // (NOLOCK, table CATEGORIA) that PostgreSQL cannot run: with the parameter not set up, the service's own error.
        [Fact]
        public void ListarConcorrentesWithoutItsParameterGivesTheParameterError()
        {
            _banco.Executar("insert into concorrente_v (oid, nome, utilizar_concorrente_por_classificacao) values (@p0, @p1, @p2)", 7201, "Concorrente 7201", "N");

            Assert.Equal("DomainLayerException: Erro ao obter parâmetro UTILIZAR_CONCORRENTE_POR_CLASSIFICACAO - Parâmetro não encontrado.",
                HostFixture.Chamar<IConcorrenteService>(s => string.Join(",", s.ListarConcorrentes().Select(c => c.Nome))));
        }
    }
}
