using System.Linq;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The classes' listing (the program's own mappings) and the product enquiries of the Fenix component run here.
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

        // The Fenix component's product enquiries: the purchase availabilities (categories DISPONIBILIDADE_DE_COMPRA_...),
        // the tint systems products name, and the products similar to one (its class's, when the class takes similar
        // ones); a product whose class takes none is the program's "not found".
        [Fact]
        public void ConsultsAvailabilitiesTintSystemsAndSimilarProducts()
        {
            _banco.Executar("insert into categoria_r (oid, nome, nomeinterno) values (@p0, 'Encomenda 4711', 'DISPONIBILIDADE_DE_COMPRA_ENCOMENDA'), (@p1, 'Sistema 4712', null)", 4711, 4712);
            _banco.Executar("insert into fornecedor_r (oid, nome) values (@p0, 'Fornecedor 4713')", 4713);
            foreach (var (classe, similaridade) in new[] { ("4714", 1), ("4715", 0) })
                _banco.Executar("insert into classifcad (clasprod, descr, anal, atualizadoem, id, codigo_gnre, similaridade) values (@p0, 'Classe', 1, now(), 0, 0, @p1)", classe, similaridade);
            foreach (var (codigo, descricao, classe) in new[] { ("P4716", "Tinta 4716", "4714"), ("P4717", "Tinta 4717", "4714"), ("P4718", "Pincel 4718", "4715"), ("P4719", "Rolo 4719", "4715") })
                _banco.Inserir("produtocad", "codpro, descr, clasprod, unid1, precoven, codfor", codigo, descricao, classe, "GL", 10.5, 4713);
            _banco.Inserir("complementoproduto", "codpro, sistematintometrico", "P4716", 4712);

            Assert.Contains("4711:Encomenda 4711", HostFixture.Chamar<IProdutoService>(s => string.Join(",", s.ConsultarDisponibilidade().Select(d => d.Codigo + ":" + d.Nome))));
            Assert.Contains("4712:Sistema 4712", HostFixture.Chamar<IProdutoService>(s => string.Join(",", s.ConsultarSistemaTintometrico().Select(t => t.Codigo + ":" + t.Descricao))));
            Assert.Equal("P4717:Tinta 4717:Fornecedor 4713:10.5", HostFixture.Chamar<IProdutoService>(s => string.Join(",",
                s.ConsultarSimilares(new FiltrosListarProdutosContract { Codigo = "P4716", NumeroPagina = 1, TamanhoPagina = 10 }).Entities
                    .Select(p => $"{p.Codigo}:{p.Descricao}:{p.Fornecedor}:{p.PrecoVenda.ToString(System.Globalization.CultureInfo.InvariantCulture)}"))));
            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", HostFixture.Chamar<IProdutoService>(s =>
                s.ConsultarSimilares(new FiltrosListarProdutosContract { Codigo = "P4718", NumeroPagina = 1, TamanhoPagina = 10 }).RowsCount.ToString()));
        }
    }
}
