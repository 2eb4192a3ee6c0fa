using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The quotation's customer operations look the quotation up in the session's Fenix context by its identifier (Orcamento.Obter); the customer on it lives in the Fenix component, which is not here (README).
    [Collection(nameof(HostCollection))]
    public class ClienteOrcamentoServiceHostTests
    {
        public ClienteOrcamentoServiceHostTests(HostFixture banco)
        {
        }

        [Fact]
        public void ObterPermissaoInformarLinhaPedidoCompraOfAnUnknownQuotationIsTheQuotationsOwnError()
        {
            Assert.Equal("DomainLayerException: O orçamento com identificador orc-cli-404 não foi encontrado.",
                HostFixture.Chamar<IClienteOrcamentoService>(s => s.ObterPermissaoInformarLinhaPedidoCompra("orc-cli-404").ToString()));
        }
    }
}
