using GalraRo.Application.Orcamento.Interfaces.Produto;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Listar loads PLATAFORMA_ECOMMERCE, whose mapping's formulas are T-SQL (SELECT TOP 1); the update runs here.
    [Collection(nameof(HostCollection))]
    public class ProdutoECommerceServiceHostTests
    {
        private readonly HostFixture _banco;

        public ProdutoECommerceServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void AtualizarIntegracaoSetsTheIntegratorsCodeAndRefusesAnUnknownProduct()
        {
            _banco.Executar("insert into produto_ecommerce (id, rplataforma, codigo, nome, desativado, integradosite, possuivariacao, rcaracteristicavariacao1, " +
                            "rcaracteristicavariacao2, rprodutovinculado, codigoalternativo, codigocatalogo, oidstatuscatalogo) values (@p0, 39215, 0, 'Tinta acrílica', 0, false, false, 0, 0, 0, 0, 0, 0)", 4501);

            Assert.Equal("Integração Produto E-Commerce Atualizada com Sucesso!", HostFixture.Chamar<IProdutoECommerceService>(s =>
                s.AtualizarIntegracaoProdutoECommerce(new ProdutoECommerceAtualizacaoContract { IdProdutoErp = 4501, IdProdutoIntegrador = 4502 }).Data));
            Assert.Equal(4502, _banco.Executar("select codigo from produto_ecommerce where id = @p0", 4501));

            Assert.Equal("ProdutoECommerce não encontrado para o 'IdProdutoErp' [4599] informado.", HostFixture.Chamar<IProdutoECommerceService>(s =>
                s.AtualizarIntegracaoProdutoECommerce(new ProdutoECommerceAtualizacaoContract { IdProdutoErp = 4599, IdProdutoIntegrador = 4502 }).Error.UserMessage));
        }
    }
}
