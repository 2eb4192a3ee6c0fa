/*
 * Inserts an item and a search type that share oid 7701, then checks that
 * ITipoPesquisaService.Listar gives the search type with the item's name.
 */
using System.Linq;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class TipoPesquisaServiceHostTests
    {
        private readonly HostFixture _banco;

        public TipoPesquisaServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListarGivesTheSearchTypesWithTheirItemNames()
        {
            _banco.Executar("insert into item (oid, nome) values (@p0, @p1)", 7701, "Pesquisa 7701");
            _banco.Executar("insert into tipopesquisa (oid, rsinal, rbasecalculo, rcalculo, rtipo, valor) values (@p0, 1, 2, @p1, 4, @p2)", 7701, 7702, 12.5m);

            // Oid / 100 == 77 keeps only this test's rows in a shared database; Valor is compared
            // to 12.5m so no decimal formatting enters the text.
            Assert.Equal("7701:Pesquisa 7701:7702:True", HostFixture.Chamar<ITipoPesquisaService>(s =>
                string.Join(",", s.Listar().Where(t => t.Oid / 100 == 77).Select(t => t.Oid + ":" + t.Nome + ":" + t.OidCalculo + ":" + (t.Valor == 12.5m)))));
        }
    }
}
