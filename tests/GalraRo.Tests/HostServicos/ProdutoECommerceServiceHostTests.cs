using System.Linq;
using GalraRo.Application.Orcamento.Interfaces.Produto;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Listar loads the platform (PlataformaECommerceMap's formulas, SELECT TOP 1) and pages its products with their SKU
    // (ProdutoSkuECommerceMap's formulas), the EAN among the product's codes (dbo.valida_ean and a GTIN prefix), the name
    // of the first variation's characteristic and the variations; the update sets the integrator's code.
    [Collection(nameof(HostCollection))]
    public class ProdutoECommerceServiceHostTests
    {
        private readonly HostFixture _banco;

        public ProdutoECommerceServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListarGivesThePlatformsProductsWithTheirSkuEanAndVariations()
        {
            _banco.Executar("insert into plataforma_ecommerce (oid, integraprodutos, desativado) values (@p0, true, false)", 38731);
            _banco.Executar("insert into caracteristica_ecommerce (id, rplataforma, codigo, nome) values (@p0, @p1, 1, 'Cor')", 86304, 38731);
            _banco.Executar("insert into produto_ecommerce (id, rplataforma, codigo, nome, referencia, desativado, possuivariacao, rskuecommerce, rcaracteristicavariacao1) " +
                            "values (@p0, @p1, 86305, 'Tinta 863', 'REF863', 0, true, @p2, @p3)", 86301, 38731, 86302, 86304);
            _banco.Executar("insert into sku_produto_ecommerce (id, codpro, rplataforma, codigo, referencia, rprodutoecommerce, pesokg, variacao1) " +
                            "values (@p0, 'P863A', @p2, 86306, 'SKU863A', @p3, 3.6, 'Azul'), (@p1, 'P863B', @p2, 86307, 'SKU863B', @p3, 3.6, 'Verde')", 86302, 86303, 38731, 86301);
            _banco.Executar("insert into produtocad (codpro, codinterno, descr, qtultcomp, icmultcomp) values ('P863A', '7891000100202', 'Tinta 863 azul', 0, 0)");
            _banco.Executar("insert into gtin_prefixo (prefixoinicial, prefixofinal) values ('789', '790')");

            Assert.Equal("1: 86305 REF863 86301 P863A 3.60000 7891000100202 Cor [P863A 86306 SKU863A Azul, P863B 86307 SKU863B Verde]", HostFixture.Chamar<IProdutoECommerceService>(s =>
            {
                var r = s.Listar(38731, 0, 86301, null, null, null, 10, 1);
                return r.HasError ? r.Error.UserMessage : r.Data.RowsCount + ": " + string.Join(",", r.Data.Entities.Select(p => System.FormattableString.Invariant(
                    $"{p.IdProdutoIntegrador} {p.CodigoProdutoIntegrador} {p.IdProdutoErp} {p.CodigoProdutoErp} {p.PesoParaFreteKg} {p.Ean} {p.TipoVariacao} [") +
                    string.Join(", ", p.Variacoes.OrderBy(v => v.IdProdutoErp).Select(v => $"{v.CodigoProdutoErp} {v.IdCodigoProdutoIntegrador} {v.CodigoProdutoIntegrador} {v.ValorVariacao}")) + "]"));
            }));
        }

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

        // A refused update writes nothing: the integrator's code set before the SKUs are found missing goes back.
        [Fact]
        public void AtualizarIntegracaoRefusedForWantOfSkusLeavesTheProductAsItWas()
        {
            _banco.Executar("insert into produto_ecommerce (id, rplataforma, codigo, nome, desativado, integradosite, possuivariacao, rcaracteristicavariacao1, " +
                            "rcaracteristicavariacao2, rprodutovinculado, codigoalternativo, codigocatalogo, oidstatuscatalogo) values (@p0, 39215, 0, 'Tinta esmalte', 0, false, false, 0, 0, 0, 0, 0, 0)", 4511);

            Assert.StartsWith("Não foi encontrado nenhum ProdutoSkuECommerce", HostFixture.Chamar<IProdutoECommerceService>(s =>
                s.AtualizarIntegracaoProdutoECommerce(new ProdutoECommerceAtualizacaoContract { IdProdutoErp = 4511, IdProdutoIntegrador = 4512, IntegradoSite = 1 }).Error.UserMessage));
            Assert.Equal(0, _banco.Executar("select codigo from produto_ecommerce where id = @p0", 4511));
        }
    }
}
