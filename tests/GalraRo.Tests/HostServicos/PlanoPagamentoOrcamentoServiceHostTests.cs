using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Every operation works on a quotation opened in the session's Fenix context, looked up by its identifier (Orcamento.Obter); the payment plan lives in the Fenix component, which is not here (README).
    [Collection(nameof(HostCollection))]
    public class PlanoPagamentoOrcamentoServiceHostTests
    {
        public PlanoPagamentoOrcamentoServiceHostTests(HostFixture banco)
        {
        }

        [Fact]
        public void ExistePlanoPagamentoOfAnUnknownQuotationIsTheQuotationsOwnError()
        {
            Assert.Equal("DomainLayerException: O orçamento com identificador orc-plano-404 não foi encontrado.",
                HostFixture.Chamar<IPlanoPagamentoOrcamentoService>(s => s.ExistePlanoPagamento("orc-plano-404").ToString()));
        }
    }
}
