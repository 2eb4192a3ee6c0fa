using GalraRo.Produto.Contratos;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ProdutoOrcamentoServiceHostTests
    {
        public ProdutoOrcamentoServiceHostTests(HostFixture banco)
        {
        }

        [Fact]
        public void SearchingProductsWithoutTheMarkupParameterGivesTheParameterError()
        {
            Assert.EndsWith(": Erro ao obter parâmetro VISUALIZA_MARKUP_PRODUTO_ORCAMENTO - Parâmetro não encontrado.",
                HostFixture.Chamar<IProdutoOrcamentoService>(s =>
                    s.PesquisarProdutos(new FiltrosListarProdutosContract { Codigo = "1191", NumeroPagina = 1, TamanhoPagina = 10 }, null).RowsCount.ToString()));
        }
    }
}
