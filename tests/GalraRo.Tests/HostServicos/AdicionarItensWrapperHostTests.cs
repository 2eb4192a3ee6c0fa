using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItensWrapperUseCase;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Executar adds the items to the session's quotation of the Fenix component (FenixSession.GetCurrent), which cannot be
    // made here: see the report. Ping is the endpoint's own check that the host serves it.
    [Collection(nameof(HostCollection))]
    public class AdicionarItensWrapperHostTests
    {
        public AdicionarItensWrapperHostTests(HostFixture banco)
        {
        }

        [Fact]
        public void HostServesTheWrapperEndpoint()
        {
            Assert.Equal("Pong", HostFixture.Chamar<IAdicionarItensWrapper>(s => s.Ping()));
        }
    }
}
