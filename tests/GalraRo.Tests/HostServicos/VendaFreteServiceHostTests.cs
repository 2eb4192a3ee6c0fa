/*
 * Stores three freight parameters and checks that
 * VerificarConfiguracoesDosParametrosCalculoDoFrete accepts their combination.
 */
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class VendaFreteServiceHostTests
    {
        private readonly HostFixture _banco;

        public VendaFreteServiceHostTests(HostFixture banco) => _banco = banco;

        // Freight by route (FRETE_POR_ROTEIRO_ORCAMENTO) without the percentage treatment fits only the calculation
        // type 38566.
        [Fact]
        public void FreightByRouteWithTheRouteCalculationTypeIsAValidSetting()
        {
            _banco.Parametro(83310, "FRETE_POR_ROTEIRO_ORCAMENTO", "s");
            _banco.Parametro(83311, "TRATAMENTO_PERCENTUAL_FRETE_POR_ROTEIRO", "N");
            _banco.Parametro(83312, "TIPO_DE_CALCULO_DE_FRETE_NO_ORCAMENTO", "38566");

            // The check's Boolean result is turned into text and must be True for these three
            // values.
            Assert.Equal("True", HostFixture.Chamar<IVendaFreteService>(s => s.VerificarConfiguracoesDosParametrosCalculoDoFrete().ToString()));
        }
    }
}
