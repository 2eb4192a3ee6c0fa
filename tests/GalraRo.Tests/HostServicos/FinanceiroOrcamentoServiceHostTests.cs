using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Every operation works on a quotation opened in the session's Fenix context, looked up by its identifier (Orcamento.Obter); its instalments live in the Fenix component, which is not here (README).
    [Collection(nameof(HostCollection))]
    public class FinanceiroOrcamentoServiceHostTests
    {
        public FinanceiroOrcamentoServiceHostTests(HostFixture banco)
        {
        }

        [Fact]
        public void ObterValorRestanteParcelaOfAnUnknownQuotationIsTheQuotationsOwnError()
        {
            Assert.Equal("DomainLayerException: O orçamento com identificador orc-fin-404 não foi encontrado.",
                HostFixture.Chamar<IFinanceiroOrcamentoService>(s => s.ObterValorRestanteParcela("orc-fin-404").ToString()));
        }
    }
}
