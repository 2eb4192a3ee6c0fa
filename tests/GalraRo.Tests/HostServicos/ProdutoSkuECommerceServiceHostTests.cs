/*
 * Integration tests that seed an e-commerce platform, a published product, its SKU, the catalogue
 * status item and the ERP product, then call IProdutoSkuECommerceService through
 * HostFixture.Chamar. When a result has HasError set, its user message is returned in place of the
 * data, so a failure shows up as the actual value in the assertion.
 */
using System;
using System.Linq;
using GalraRo.Application.Orcamento.Interfaces.Produto;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // BuscarProdutoECommerceOuVariacao loads the platform and the SKU with its product (ProdutoSkuECommerceMap's formulas:
    // GETDATE() and the price from PRODUTOCAD by SELECT TOP 1) and takes the first of the product's codes that is an EAN
    // (dbo.valida_ean) with a registered GTIN prefix; ListarProdutosIntegracaoCatalogo pages the platform's catalogue
    // with (NOLOCK) and a 'RowNumber' alias.
    [Collection(nameof(HostCollection))]
    public class ProdutoSkuECommerceServiceHostTests
    {
        /// <summary>
        /// Collection fixture that gives the tests database access.
        /// </summary>
        private readonly HostFixture _banco;

        public ProdutoSkuECommerceServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void GivesTheSkuOfAProductWithItsPriceAndEanAndListsItInTheCatalogue()
        {
            _banco.Executar("insert into plataforma_ecommerce (oid, integraprodutos, desativado) values (@p0, true, false)", 38730);
            // The name of this item is read back as NomeStatusCatalogo.
            _banco.Executar("insert into item (oid, nome) values (@p0, 'Publicado 862')", 86204);
            // Product 86201 points to SKU 86202 and to status item 86204 on platform 38730.
            _banco.Executar("insert into produto_ecommerce (id, rplataforma, codigo, nome, referencia, desativado, rskuecommerce, oidstatuscatalogo, codigocatalogo) " +
                            "values (@p0, @p1, 86205, 'Tinta 862', 'REF862', 0, @p2, @p3, 862)", 86201, 38730, 86202, 86204);
            // The SKU links ERP product P862 to product 86201; its weight 18.5 prints as 18.50000.
            _banco.Executar("insert into sku_produto_ecommerce (id, codpro, rplataforma, codigo, nome, referencia, rprodutoecommerce, pesokg, produtosemvariacao, oidstatuscatalogo, codigocatalogo) " +
                            "values (@p0, 'P862', @p1, 86203, 'Tinta 862 18L', 'SKU862', @p2, 18.5, true, @p3, 862)", 86202, 38730, 86201, 86204);
            // The internal code 7891000100103 is the EAN candidate, and 99.9 is the price the
            // mapping reads.
            _banco.Executar("insert into produtocad (codpro, codinterno, descr, precoven, qtultcomp, icmultcomp) values ('P862', '7891000100103', 'Tinta 862', 99.9, 0, 0)");
            // The prefix range 789–790 covers the EAN's leading 789.
            _banco.Executar("insert into gtin_prefixo (prefixoinicial, prefixofinal) values ('789', '790')");

            Assert.Equal("86203 SKU862 86202 P862 Tinta 862 18L 18.50000 99.9 7891000100103", HostFixture.Chamar<IProdutoSkuECommerceService>(s =>
            {
                // The third argument is passed as null.
                var r = s.BuscarProdutoECommerceOuVariacao(38730, "P862", null);
                var p = r.Data;
                return r.HasError ? r.Error.UserMessage : FormattableString.Invariant($"{p.IdProdutoIntegrador} {p.CodigoProdutoIntegrador} {p.IdProdutoErp} {p.CodigoProdutoErp} {p.Descricao} {p.PesoParaFreteKg} {p.PrecoVenda} {p.Ean}");
            }));
            Assert.Equal("1: P862 86201 86205 Tinta 862 REF862 Publicado 862", HostFixture.Chamar<IProdutoSkuECommerceService>(s =>
            {
                var r = s.ListarProdutosIntegracaoCatalogo(38730, 0, "P862", 0, 10, 1);
                return r.HasError ? r.Error.UserMessage : r.Data.RowsCount + ": " + string.Join(",", r.Data.Entities.Select(p =>
                    $"{p.CodigoProdutoErp} {p.IdProdutoErp} {p.IdCodigoProdutoIntegrador} {p.Nome} {p.CodigoProdutoIntegrador} {p.NomeStatusCatalogo}"));
            }));
        }

        // The catalogue asked for without a product code (null, the filter left out): the platform's products of the
        // status, unfiltered.
        [Fact]
        public void ListsTheCatalogueWithoutAProductCode()
        {
            // The status item this test lists by, passed as 86664 below.
            _banco.Executar("insert into item (oid, nome) values (@p0, 'Publicado 866')", 86664);
            _banco.Executar("insert into produto_ecommerce (id, rplataforma, codigo, nome, referencia, desativado, rskuecommerce, oidstatuscatalogo, codigocatalogo) " +
                            "values (@p0, @p1, 86665, 'Tinta 866', 'REF866', 0, @p2, @p3, 866)", 86661, 38730, 86662, 86664);
            _banco.Executar("insert into sku_produto_ecommerce (id, codpro, rplataforma, codigo, nome, referencia, rprodutoecommerce, pesokg, produtosemvariacao, oidstatuscatalogo, codigocatalogo) " +
                            "values (@p0, 'P866S', @p1, 86663, 'Tinta 866 18L', 'SKU866', @p2, 18.5, true, @p3, 866)", 86662, 38730, 86661, 86664);

            Assert.Equal("1: P866S Tinta 866", HostFixture.Chamar<IProdutoSkuECommerceService>(s =>
            {
                // The product code is null, so no code filter applies; the count 1 shows that only
                // this status's product is listed.
                var r = s.ListarProdutosIntegracaoCatalogo(38730, 86664, null, 0, 10, 1);
                return r.HasError ? r.Error.UserMessage : r.Data.RowsCount + ": " + string.Join(",", r.Data.Entities.Select(p => $"{p.CodigoProdutoErp} {p.Nome}"));
            }));
        }
    }
}
