/*
 * Checks that the seller search by name keeps only people classified as sellers.
 */
using System.Linq;
using GalraRo.Comum.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class PessoaServiceHostTests
    {
        private readonly HostFixture _banco;

        public PessoaServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListarVendedoresPorNomeReturnsOnlyThePeopleClassifiedAsSellers()
        {
            _banco.Executar("insert into item (oid, nome) values (@p0, 'VEND3800 SILVA'), (@p1, 'VEND3800 SOUZA')", 3800, 3801);
            _banco.Executar("insert into pessoa (oid, identificador, razaosocial) values (@p0, '111', 'Silva 3800 Ltda'), (@p1, '222', 'Souza 3800 Ltda')", 3800, 3801);
            // 3800 is classified under 2126 and 3801 under 2124. Both names match the search, but
            // only 3800 is expected.
            _banco.Executar("insert into classificacao (oid, ritem, rcategoria) values (@p0, @p1, 2126), (@p2, @p3, 2124)", 3802, 3800, 3803, 3801);

            // The lowercase "vend3800" matches the uppercase item names, and each hit is shown
            // with its pessoa razaosocial.
            Assert.Equal("3800:Silva 3800 Ltda", HostFixture.Chamar<IPessoaService>(s => string.Join(",", s.ListarVendedoresPorNome("vend3800").Select(p => p.Codigo + ":" + p.RazaoSocial))));
        }
    }
}
