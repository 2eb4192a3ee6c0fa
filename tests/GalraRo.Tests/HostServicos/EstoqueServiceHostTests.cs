using System.Linq;
using GalraRo.Integracao.Contratos;
using GalraRo.Produto.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Consultar, ConsultarEstoqueDeposito, ConsultarReservasProduto and ListarProdutosForaEstoque ask Fenix;
    // ConsultarEstoqueECommerce runs T-SQL (NOLOCK, CONVERT(DATETIME, ..., 103)); Salvar loads the Produto entity,
    // whose TextoTecnico formula is T-SQL. The stock listing for integration runs here.
    [Collection(nameof(HostCollection))]
    public class EstoqueServiceHostTests
    {
        private readonly HostFixture _banco;

        public EstoqueServiceHostTests(HostFixture banco) => _banco = banco;

        // A branch's stock is listed for integration when the branch holds a stock-group datum (TipoDadoAdicional.GrupoEstoque).
        [Fact]
        public void ConsultarProdutoFilialEstoqueIntegracaoListsTheStockOfTheBranch()
        {
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, @p1, 'Filial 48')", 4801, "48");
            _banco.Executar("insert into pessoa (oid, razaosocial) values (@p0, 'Filial 48')", 4801);
            _banco.Executar("insert into categoria_r (oid, nome) values (@p0, 'Grupo de estoque') on conflict do nothing", 39489);
            _banco.Executar("insert into dadoadicional (oid, rtipo) values (@p0, 39489)", 4802);
            _banco.Executar("insert into aditivo (oid, ritem, rdefinicao, codigopessoa) values (@p0, @p1, @p2, 0)", 4803, 4801, 4802);
            foreach (var (codigo, descricao, confere) in new[] { ("P4801", "Tinta acrílica 18L", true), ("P4802", "Massa corrida", false) })
            {
                _banco.Executar("insert into produtocad (codpro, descr, status, pesounit, faconv, faconv3, confcodigo, qtultcomp, icmultcomp) values (@p0, @p1, 'A', 18.5, 1, 1, @p2, 0, 0)", codigo, descricao, confere);
                _banco.Executar("insert into complementoproduto (codpro, pesobruto, faconv4, vendaminima) values (@p0, 19, 1, 1)", codigo);
                _banco.Executar("insert into itemfilest (codpro, filial, id, quant, estminimo, vendaminima, qtultrec, qtmincompr) values (@p0, '48', @p1, 30, 5, 2, 0, 0)", codigo, codigo == "P4801" ? 4801 : 4802);
            }

            Assert.Equal("48 P4801 Tinta acrílica 18L 18.5 5", HostFixture.Chamar<IEstoqueService>(s => string.Join(", ",
                s.ConsultarProdutoFilialEstoqueIntegracao(new FiltroProdutoEstoqueIntegracaoContract { OidFilial = 4801, NumeroPagina = 1, TamanhoPagina = 10 })
                    .Entities.Select(e => $"{e.CodigoFilial} {e.CodigoProduto} {e.Descricao} {e.PesoLiquido.ToString(System.Globalization.CultureInfo.InvariantCulture)} {e.QuantidadeEstoqueMinimo}"))));
        }
    }
}
