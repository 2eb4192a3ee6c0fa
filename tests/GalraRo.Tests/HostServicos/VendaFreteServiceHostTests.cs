using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class VendaFreteServiceHostTests
    {
        public VendaFreteServiceHostTests(HostFixture banco)
        {
        }

        [Fact]
        public void CheckingTheFreightSettingsWithoutTheParameterGivesTheParameterError()
        {
            Assert.EndsWith(": Erro ao obter parâmetro FRETE_POR_ROTEIRO_ORCAMENTO - Parâmetro não encontrado.",
                HostFixture.Chamar<IVendaFreteService>(s => s.VerificarConfiguracoesDosParametrosCalculoDoFrete().ToString()));
        }
    }
}
