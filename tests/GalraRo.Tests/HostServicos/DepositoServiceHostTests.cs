using System.Linq;
using GalraRo.Empresa.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class DepositoServiceHostTests
    {
        private readonly HostFixture _banco;

        public DepositoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListarDepositosOutrasSaidasLeavesOutTheCodesStartingWithA()
        {
            _banco.Executar("insert into depfechcad (deposito, nome) values (@p0, @p1), (@p2, @p3)", "D7301", "Deposito 7301", "a7301", "Armazem 7301");

            Assert.Equal("D7301:Deposito 7301", HostFixture.Chamar<IDepositoService>(s =>
                string.Join(",", s.ListarDepositosOutrasSaidas().Where(d => d.Codigo.EndsWith("7301")).Select(d => d.Codigo + ":" + d.Nome))));
        }
    }
}
