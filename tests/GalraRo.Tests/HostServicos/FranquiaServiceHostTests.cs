using GalraRo.Empresa.Franquia.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class FranquiaServiceHostTests
    {
        private readonly HostFixture _banco;

        public FranquiaServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void BuscarCodigoMensagemGivesTheMessageCodeOfTheNcm()
        {
            _banco.Executar("insert into relacionamentofranquia (id, cm, ncm) values (@p0, @p1, @p2)", 7101, "MSG7101", "7101.10.00");

            Assert.Equal("MSG7101", HostFixture.Chamar<IFranquiaService>(s => s.BuscarCodigoMensagem("7101.10.00")));
        }
    }
}
