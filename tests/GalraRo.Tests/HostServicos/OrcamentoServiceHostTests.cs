using GalraRo.Venda;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class OrcamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public OrcamentoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void IniciarOrcamentoCreatesTheQuotationForTheBranchAndSeller()
        {
            Assert.Equal("", HostFixture.Chamar<IOrcamentoService>(s =>
            {
                var o = s.IniciarOrcamento(2101, "2101", TiposOrcamento.Venda);
                return o.IdentificadorOrcamento + "|" + o.CodigoFilialOrcamento + "|" + o.Vendedor?.Codigo;
            }));
        }

        [Fact]
        public void AnUnknownQuotationIdentifierGivesTheServicesOwnError()
        {
            Assert.Equal("", HostFixture.Chamar<IOrcamentoService>(s => s.ObterOrcamento("2199").IdentificadorOrcamento));
        }
    }
}
