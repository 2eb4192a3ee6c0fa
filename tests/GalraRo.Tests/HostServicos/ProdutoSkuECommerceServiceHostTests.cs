using GalraRo.Application.Orcamento.Interfaces.Produto;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // ListarProdutosIntegracaoCatalogo runs T-SQL (NOLOCK hints) and BuscarProdutoECommerceOuVariacao loads mappings
    // with T-SQL formulas (SELECT TOP 1); what runs before them is the check of the platform.
    [Collection(nameof(HostCollection))]
    public class ProdutoSkuECommerceServiceHostTests
    {
        [Fact]
        public void ListarProdutosIntegracaoCatalogoRefusesAnUnknownPlatform()
        {
            Assert.Equal("True: Plataforma de integração e-commerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [4601] informado.",
                HostFixture.Chamar<IProdutoSkuECommerceService>(s =>
                {
                    var r = s.ListarProdutosIntegracaoCatalogo(4601, 0, "P4601", 0, 10, 1);
                    return r.HasError + ": " + r.Error.UserMessage;
                }));
        }
    }
}
