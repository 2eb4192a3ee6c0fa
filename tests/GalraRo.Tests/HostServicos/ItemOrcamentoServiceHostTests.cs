using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Every operation works on a quotation opened in the session's Fenix context, looked up by its identifier (Orcamento.Obter); its items and totals come from the Fenix component, which is not here (README).
    [Collection(nameof(HostCollection))]
    public class ItemOrcamentoServiceHostTests
    {
        public ItemOrcamentoServiceHostTests(HostFixture banco)
        {
        }

        [Fact]
        public void ListarItensOrcamentoOfAnUnknownQuotationIsTheQuotationsOwnError()
        {
            Assert.Equal("DomainLayerException: O orçamento com identificador orc-item-404 não foi encontrado.",
                HostFixture.Chamar<IItemOrcamentoService>(s => s.ListarItensOrcamento("orc-item-404").ToString()));
        }
    }
}
