using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Every operation works on a quotation opened in the session's Fenix context, looked up by its identifier (Orcamento.Obter); the payment form itself lives in the Fenix component, which is not here (README).
    [Collection(nameof(HostCollection))]
    public class FormaPagamentoOrcamentoServiceHostTests
    {
        public FormaPagamentoOrcamentoServiceHostTests(HostFixture banco)
        {
        }

        [Fact]
        public void ObterRecalcularVencimentoNoFaturamentoOfAnUnknownQuotationIsTheQuotationsOwnError()
        {
            Assert.Equal("DomainLayerException: O orçamento com identificador orc-forma-404 não foi encontrado.",
                HostFixture.Chamar<IFormaPagamentoOrcamentoService>(s => s.ObterRecalcularVencimentoNoFaturamento("orc-forma-404").ToString()));
        }
    }
}
