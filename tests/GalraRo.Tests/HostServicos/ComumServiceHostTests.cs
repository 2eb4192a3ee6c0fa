using System.Linq;
using GalraRo.Comum.Contratos;
using GalraRo.Comum.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ComumServiceHostTests
    {
        private readonly HostFixture _banco;

        public ComumServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void HostAnswersEstouVivoAndListsTheStatesOfTheDatabase()
        {
            _banco.Executar("insert into item (oid, nome) values (@p0, @p1)", 35, "São Paulo");
            _banco.Executar("insert into provincia_r (oid, sigla) values (@p0, @p1)", 35, "SP");

            Assert.Equal("True", HostFixture.Chamar<IComumService>(s => s.EstouVivo().ToString()));
            Assert.Equal("SP", HostFixture.Chamar<IComumService>(s => string.Join(",", s.ListarEstados().Select(e => e.Sigla))));
        }

        [Fact]
        public void ObterCepPorEnderecoRefusesAnEmptyAddress()
        {
            Assert.Equal("DomainLayerException: Não há informações suficientes para busca do CEP. Informe mais dados do endereço.",
                HostFixture.Chamar<IComumService>(s => s.ObterCepPorEndereco(new PesquisaCepContract()).RowsCount.ToString()));
        }
    }
}
