using System.Linq;
using GalraRo.Comum.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class DadoAdicionalServiceHostTests
    {
        private readonly HostFixture _banco;

        public DadoAdicionalServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListarPorNomeFindsTheAdditionalDataByTheStartOfItsNameAndRefusesAnEmptyName()
        {
            _banco.Executar("insert into dadoadicional (oid, valor) values (@p0, @p1), (@p2, @p3)", 3100, "Cor3100 Preferida", 3101, "Tamanho3100");

            Assert.Equal("ServiceLayerException: O parâmetro (nome) não pode ser vazio.", HostFixture.Chamar<IDadoAdicionalService>(s => s.ListarPorNome("").Count.ToString()));
            Assert.Equal("3100:Cor3100 Preferida", HostFixture.Chamar<IDadoAdicionalService>(s => string.Join(",", s.ListarPorNome("cor3100").Select(d => d.Codigo + ":" + d.Valor))));
        }
    }
}
