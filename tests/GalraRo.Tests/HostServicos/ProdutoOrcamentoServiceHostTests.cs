using System.Linq;
using GalraRo.Produto.Contratos;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ProdutoOrcamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public ProdutoOrcamentoServiceHostTests(HostFixture banco) => _banco = banco;

        // Without a quotation the search takes the logged user's branch (the credential's OidUsuario): the products whose
        // description starts with the text, with their price and the stock the branch has free (QUANT - QTDERESERV). A page
        // of one product goes on to ask the Fenix component whether it has similar products (CtrClassConsultaSimilares: the
        // other products of its class, when the class takes similar ones).
        [Fact]
        public void PesquisarProdutosFindsTheProductsByDescriptionWithThePriceTheStockOfTheUsersBranchAndTheirSimilars()
        {
            _banco.UsuarioNaFilial(83401, 83402, "F834", 83400);
            _banco.Executar("insert into web.usuario (codigousuario, administrador) values (@p0, true)", 83401);
            var oid = 83413;
            foreach (var parametro in new[] { "VISUALIZA_MARKUP_PRODUTO_ORCAMENTO", "UTILIZA_SISTEMA_TINTOMETRICO", "EXIBIR_SOMENTE_PRODUTOS_RELACIONADOS_AREA_VENDAS",
                         "EXIBIR_PRODUTOS_AGREGADOS_AUTOMATICAMENTE_ORCAMENTO", "VISUALIZA_IMAGEM_PRODUTO" })
                _banco.Parametro(oid++, parametro, "N");
            _banco.ParametrosProduto(oid);
            _banco.Executar("insert into produtocad (codpro, descr, unid1, precoven, qtultcomp, icmultcomp, clasprod) values ('83404', 'CIMENTO 834 50KG', 'SC', 32.5, 0, 0, null), " +
                            "('83407', 'CIMENTO 834 25KG', 'SC', 18, 0, 0, null), ('83408', 'CAL 834', 'SC', 9, 0, 0, '8341'), ('83412', 'ARGAMASSA 834', 'SC', 12, 0, 0, '8341')");
            _banco.Executar("insert into classifcad (clasprod, descr, anal, atualizadoem, id, codigo_gnre, similaridade) values ('8341', 'Cal e argamassa', 1, now(), 0, 0, 1)");
            _banco.Executar("insert into itemfilest (codpro, filial, id, quant, qtdereserv, qtultrec, qtmincompr) values ('83404', 'F834', 83405, 40, 15, 0, 0), " +
                            "('83404', 'G834', 83406, 99, 0, 0, 0), ('83407', 'F834', 83409, 10, 0, 0, 0)");

            Assert.Equal("2: 83404 CIMENTO 834 50KG SC 32.5 25 False, 83407 CIMENTO 834 25KG SC 18 10 False", ClienteUsuario.Chamar<IProdutoOrcamentoService>(83401, s =>
            {
                var pagina = s.PesquisarProdutos(new FiltrosListarProdutosContract { Descricao = "CIMENTO 834", NumeroPagina = 1, TamanhoPagina = 10 }, null);
                return pagina.RowsCount + ": " + string.Join(", ", pagina.Entities.OrderBy(p => p.Codigo).Select(p =>
                    $"{p.Codigo} {p.Descricao} {p.Unidade1} {p.Preco.ToString(System.Globalization.CultureInfo.InvariantCulture)} {p.QuantidadeEstoqueFilial} {p.PossuiSimilares}"));
            }));
            Assert.Equal("83408 True", ClienteUsuario.Chamar<IProdutoOrcamentoService>(83401, s => string.Join(", ",
                s.PesquisarProdutos(new FiltrosListarProdutosContract { Descricao = "CAL 834", NumeroPagina = 1, TamanhoPagina = 10 }, null).Entities.Select(p => $"{p.Codigo} {p.PossuiSimilares}"))));
        }
    }
}
