using GalraRo.Produto.Contratos.Preco;
using GalraRo.Produto.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class OfertaServiceHostTests
    {
        public OfertaServiceHostTests(HostFixture banco)
        {
        }

        // The listing first reads the parameter GRUPO_OFERTAS (offers or promotions), whose value is read by T-SQL
        // (NOLOCK, ISNUMERIC) that PostgreSQL cannot run: with the parameter not set up, the parameter's own error.
        [Fact]
        public void ListarOfertasProdutoWithoutItsParameterGivesTheParameterError()
        {
            Assert.Equal("DomainLayerException: Erro ao obter parâmetro GRUPO_OFERTAS - Parâmetro não encontrado.",
                HostFixture.Chamar<IOfertaService>(s => s.ListarOfertasProduto(new FiltrosListarOfertasProdutoContract { NumeroPagina = 1, TamanhoPagina = 10 }).RowsCount.ToString()));
        }
    }
}
