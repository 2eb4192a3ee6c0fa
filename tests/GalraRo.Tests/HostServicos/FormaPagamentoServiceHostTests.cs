using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class FormaPagamentoServiceHostTests
    {
        // Listar and the document type lookups go to the Fenix system; the e-commerce mapping query is T-SQL (NOLOCK).
        // What runs here is the mapping's own check of the platform.
        [Fact]
        public void RejectsAnUnknownECommercePlatformInTheMapping()
        {
            Assert.Equal("True: Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [5401] informado.",
                HostFixture.Chamar<IFormaPagamentoService>(s =>
                {
                    var resultado = s.ObterMapeamentoFormaPagamentoTipoDocumentoECommerce(new FiltroMapeamentoFormaPagamentoTipoDocumentoECommerceContract { OidPlataforma = 5401 });
                    return resultado.HasError + ": " + resultado.Error.UserMessage;
                }));
        }
    }
}
