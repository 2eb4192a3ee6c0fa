using GalraRo.Compra.Contratos;
using GalraRo.Compra.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class OrdemCompraServiceHostTests
    {
        public OrdemCompraServiceHostTests(HostFixture banco)
        {
        }

        // The search first reads the parameter PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA (visa or approval), whose value is
        // read by T-SQL (NOLOCK, ISNUMERIC) that PostgreSQL cannot run; its own SQL reads tables no mapping makes
        // (ORDEMDECOMPRA_R, ALCADA ...). With the parameter not set up, the parameter's own error.
        [Fact]
        public void PesquisarOrdemCompraWithoutItsParameterGivesTheParameterError()
        {
            Assert.Equal("DomainLayerException: Erro ao obter parâmetro PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA - Parâmetro não encontrado.",
                HostFixture.Chamar<IOrdemCompraService>(s => s.PesquisarOrdemCompra(new PesquisarOrdemCompraContract { UsuarioId = 2100 }).RowsCount.ToString()));
        }
    }
}
