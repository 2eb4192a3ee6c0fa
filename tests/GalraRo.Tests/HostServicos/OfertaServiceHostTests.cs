/*
 * Checks that the offer service, called through the host, lists a product's offers. It sets
 * GRUPO_OFERTAS and writes a product and two offers straight into the shared database through
 * HostFixture. It then reads page 1 through IOfertaService and compares the row count and each
 * offer's summary as one string.
 */
using System;
using System.Linq;
using GalraRo.Produto.Contratos.Preco;
using GalraRo.Produto.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class OfertaServiceHostTests
    {
        private readonly HostFixture _banco;

        public OfertaServiceHostTests(HostFixture banco) => _banco = banco;

        // With GRUPO_OFERTAS off the listing takes the product's offers (OFERTASEST), the active ones by default,
        // each with the product's own price and the quantity still available.
        [Fact]
        public void ListarOfertasProdutoListsTheProductsActiveOffersWithTheProductsPrice()
        {
            _banco.Parametro(83510, "GRUPO_OFERTAS", "N");
            _banco.Executar("insert into produtocad (codpro, descr, precoven, qtultcomp, icmultcomp) values (@p0, 'Tinta 835', 20, 0, 0)", "83501");
            // @p0 fills both id and item, and the quantities 10 offered and 3 sold are the same
            // for both offers.
            const string oferta = "insert into ofertasest (id, item, codpro, dtvalidini, dtvalidfin, precounit, quantofer, quantvendidaoferta) values (@p0, @p0, 83501, @p1, @p2, @p3, 10, 3)";
            _banco.Executar(oferta, 83511, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), 15d);
            // This offer's window ended yesterday, so it is left out of the page.
            _banco.Executar(oferta, 83512, DateTime.Today.AddDays(-9), DateTime.Today.AddDays(-1), 12d);

            // Expected: one row, offer 83511 at 15 against the product's 20, with 10 offered less
            // 3 sold leaving 7.
            Assert.Equal("1: 83511 15 20 7", HostFixture.Chamar<IOfertaService>(s =>
            {
                var pagina = s.ListarOfertasProduto(new FiltrosListarOfertasProdutoContract { CodigoProduto = "83501", NumeroPagina = 1, TamanhoPagina = 10 });
                return pagina.RowsCount + ": " + string.Join(", ", pagina.Entities.Select(o => $"{o.Codigo} {o.Preco} {o.PrecoProduto} {o.QuantidadeDisponivel}"));
            }));
        }
    }
}
