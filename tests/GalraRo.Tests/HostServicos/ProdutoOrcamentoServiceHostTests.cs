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
        // of one product goes on to ask the Fenix component for similar products (CtrClassConsultaSimilares).
        [Fact]
        public void PesquisarProdutosFindsTheProductsByDescriptionWithThePriceAndTheStockOfTheUsersBranch()
        {
            _banco.Executar("insert into usuario (oid) values (@p0)", 83401);
            _banco.Executar("insert into web.usuario (codigousuario, administrador) values (@p0, true)", 83401);
            _banco.Executar("insert into filialcad (oid, filial, nome, oidempresa) values (@p0, 'F834', 'Filial 834', @p1)", 83402, 83400);
            _banco.Executar("insert into utilizacao (oid, runidade, rutilizado, ritem) values (@p0, 10449, @p1, @p2)", 83403, 83402, 83401);
            var oid = 83410;
            foreach (var parametro in new[] { "VISUALIZA_MARKUP_PRODUTO_ORCAMENTO", "UTILIZA_SISTEMA_TINTOMETRICO", "EXIBIR_SOMENTE_PRODUTOS_RELACIONADOS_AREA_VENDAS",
                         "EXIBIR_PRODUTOS_AGREGADOS_AUTOMATICAMENTE_ORCAMENTO", "EXIBIR_ESTOQUE_OUTRAS_FILIAIS", "VISUALIZA_IMAGEM_PRODUTO", "UTILIZAR_DESCRICAO_LONGA_PRODUTOS",
                         "GRUPO_OFERTAS", "PRECO_LISTA_OFERTA", "OFERTA_SELETIVA", "EXIBIR_PRECO_COMISSAO_NA_CONSULTA_PRODUTOS" })
                _banco.Parametro(oid++, parametro, "N");
            _banco.Parametro(oid, "CHAVE_MOVIMENTACAO_ORCAMENTO", "C");
            _banco.Executar("insert into produtocad (codpro, descr, unid1, precoven, qtultcomp, icmultcomp) values ('83404', 'CIMENTO 834 50KG', 'SC', 32.5, 0, 0), " +
                            "('83407', 'CIMENTO 834 25KG', 'SC', 18, 0, 0), ('83408', 'CAL 834', 'SC', 9, 0, 0)");
            _banco.Executar("insert into itemfilest (codpro, filial, id, quant, qtdereserv, qtultrec, qtmincompr) values ('83404', 'F834', 83405, 40, 15, 0, 0), " +
                            "('83404', 'G834', 83406, 99, 0, 0, 0), ('83407', 'F834', 83409, 10, 0, 0, 0)");

            Assert.Equal("2: 83404 CIMENTO 834 50KG SC 32.5 25, 83407 CIMENTO 834 25KG SC 18 10", ClienteUsuario.Chamar<IProdutoOrcamentoService>(83401, s =>
            {
                var pagina = s.PesquisarProdutos(new FiltrosListarProdutosContract { Descricao = "CIMENTO 834", NumeroPagina = 1, TamanhoPagina = 10 }, null);
                return pagina.RowsCount + ": " + string.Join(", ", pagina.Entities.OrderBy(p => p.Codigo).Select(p =>
                    $"{p.Codigo} {p.Descricao} {p.Unidade1} {p.Preco.ToString(System.Globalization.CultureInfo.InvariantCulture)} {p.QuantidadeEstoqueFilial}"));
            }));
        }
    }
}
