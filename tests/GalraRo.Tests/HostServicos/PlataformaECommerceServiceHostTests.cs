using GalraRo.Comum.Servicos;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Reading a platform runs the T-SQL formulas of PlataformaECommerceMap (SELECT TOP 1 ...), which PostgreSQL cannot
    // run (see README); the service's own check of the platform code runs before any read.
    [Collection(nameof(HostCollection))]
    public class PlataformaECommerceServiceHostTests
    {
        [Fact]
        public void ObterConfiguracaoPlataformaECommerceRefusesAPlatformCodeOutsideTheKnownPlatforms()
        {
            Assert.Equal("Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [3750] informado.",
                HostFixture.Chamar<IPlataformaECommerceService>(s => s.ObterConfiguracaoPlataformaECommerce(new FiltroConfiguracaoPlataformaECommerceContract { OidPlataforma = 3750 }).Error.UserMessage));
        }
    }
}
