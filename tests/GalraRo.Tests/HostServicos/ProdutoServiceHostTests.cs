using System.Linq;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Every operation that loads the Produto entity fails on PostgreSQL: ProdutoMap's TextoTecnico formula joins
    // strings with + (T-SQL) over PRODGESCAD columns no mapping holds. The classes' listing runs here.
    [Collection(nameof(HostCollection))]
    public class ProdutoServiceHostTests
    {
        private readonly HostFixture _banco;

        public ProdutoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListarClassesFindsClassesByDescriptionAndPreSalesSearchFindingNothingIsReported()
        {
            foreach (var (codigo, descricao) in new[] { ("4701", "Tintas Q4700"), ("4702", "Vernizes Q4700"), ("4703", "Pincéis") })
                _banco.Executar("insert into classifcad (clasprod, descr, anal, atualizadoem, id, codigo_gnre) values (@p0, @p1, 1, now(), 0, 0)", codigo, descricao);

            Assert.Equal("4701 Tintas Q4700, 4702 Vernizes Q4700", HostFixture.Chamar<IProdutoService>(s => string.Join(", ",
                s.ListarClasses(new FiltrosListarClassesContract { Descricao = "q4700", NumeroPagina = 1, TamanhoPagina = 10 })
                    .Entities.OrderBy(c => c.Codigo).Select(c => c.Codigo + " " + c.Descricao))));

            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", HostFixture.Chamar<IProdutoService>(s =>
                s.ObterPreVendas(new FiltrosPreVendasContract { Localizar = "Q4799 nenhuma", NumeroPagina = 1, TamanhoPagina = 10 }).RowsCount.ToString()));
        }
    }
}
