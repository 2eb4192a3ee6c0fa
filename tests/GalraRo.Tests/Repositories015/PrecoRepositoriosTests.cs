using System;
using System.Linq;
using GalraRo.Produto.Contratos.Preco;
using GalraRo.Produto.Repositorios.Preco;
using GalraRo.Tests.Mappings;
using NHibernate;
using Xunit;

namespace GalraRo.Tests.Repositories015
{
    // The offer and promotion repositories on the mappings' fixture (PostgreSQL). Their mappings read a formula with
    // isnull (stubs/sql/tsql-functions.sql, not in the fixture's schema).
    [Collection(nameof(SchemaExportCollection))]
    public class PrecoRepositoriosTests
    {
        private readonly SchemaExportFixture _banco;
        private readonly int _n = new Random().Next(100000, 100000000);
        private readonly DateTime _ontem = DateTime.Today.AddDays(-1), _amanha = DateTime.Today.AddDays(1);

        public PrecoRepositoriosTests(SchemaExportFixture banco)
        {
            _banco = banco;
            _banco.Executar("create or replace function isnull(anycompatible, anycompatible) returns anycompatible language sql immutable as 'select coalesce($1, $2)'");
        }

        private ISessionFactory Sessoes => (ISessionFactory)_banco.SessionFactoryObject.GetObject();

        // Offer price of a product (Produto.CalcularPrecoOferta / ProdutoEmOferta): active offers only, the lowest
        // price, with stock only those with quantity left, in an area only that area's, with a branch the branch's
        // price, by payment form only offers that list one. (The offer listing loads each offer's Produto, whose mapping formula is T-SQL: not on PostgreSQL.)
        [Fact]
        public void OfferPriceIsTheLowestActiveOneAndTheBranchPriceWithABranch()
        {
            var produto = _n.ToString();
            _banco.Executar("insert into PRODUTOCAD (CODPRO, QTULTCOMP, ICMULTCOMP) values (@p0, 0, 0)", produto);
            const string oferta = "insert into OFERTASEST (ID, CODPRO, AREAVENDA, DTVALIDINI, DTVALIDFIN, PRECOUNIT, QUANTOFER, QUANTVENDIDAOFERTA) " +
                                  "values (@p0, @p1, @p2, @p3, @p4, @p5, 5, @p6)";
            _banco.Executar(oferta, _n, _n, DBNull.Value, _ontem, _amanha, 10d, 5d);
            _banco.Executar(oferta, _n + 1, _n, DBNull.Value, _ontem, _amanha, 12d, DBNull.Value);
            _banco.Executar(oferta, _n + 2, _n, DBNull.Value, _ontem.AddDays(-9), _ontem, 5d, 0d);
            _banco.Executar(oferta, _n + 3, _n, _n, _ontem, _amanha, 11d, 0d);
            _banco.Executar("insert into OFERTASFILIAL (ID, CODPRO, FILIAL, PRECOUNIT) values (@p0, @p1, @p2, 9)", _n, produto, "F" + _n);
            var repositorio = new OfertaRepository { SessionFactory = Sessoes };

            Assert.Equal((10d, 11d, 11d, 9d, 0d, 0d), (repositorio.ObterPrecoEmOfertaSemEstoqueSemFilial(produto),
                repositorio.ObterPrecoEmOfertaComEstoque(produto), repositorio.ObterPrecoEmOfertaSemEstoqueSemFilial(produto, new[] { _n }),
                repositorio.ObterPrecoOfertaComEstoqueFilial(produto, "F" + _n), repositorio.ObterPrecoOfertaComEstoqueFilial(produto, "G" + _n),
                repositorio.ObterPrecoEmOfertaComEstoquePorFormaPagamento(produto)));
        }

        // Promotions of a product (OfertaService/ProdutoOrcamentoService under GRUPO_OFERTAS, Produto.ProdutoEmOferta):
        // the product's entries in active promotions only, for a branch only promotions authorized for it.
        [Fact]
        public void PromotionsOfAProductAreItsEntriesInActivePromotions()
        {
            string produto = "P" + _n, outro = "Q" + _n;
            Promocoes(produto, outro);
            var repositorio = new PromocaoRepository { SessionFactory = Sessoes };
            var filtros = new FiltrosListarOfertasProdutoContract { CodigoProduto = produto, NumeroPagina = 1, TamanhoPagina = 10 };
            var lista = repositorio.ListarPromocoesProduto(filtros);
            filtros.CodigoFilial = "F" + _n;

            Assert.Equal(new[] { _n }, lista.Entities.Select(p => p.Codigo));
            Assert.False(repositorio.ListarPromocoesProduto(filtros).HasEntities);
            Assert.Equal((true, false), (repositorio.ProdutoEmOferta(produto), repositorio.ProdutoEmOferta(outro)));
        }

        // The entry of a product in a promotion (sale and cancellation of an item on offer): that promotion's entry
        // of that product.
        [Fact]
        public void GetGivesTheProductsEntryInThatPromotion()
        {
            string produto = "P" + _n, outro = "Q" + _n;
            Promocoes(produto, outro);
            var repositorio = new ProdutoPromocaoRepository { SessionFactory = Sessoes };

            Assert.Equal((8d, null), (repositorio.Get(_n + 1, produto).Preco, repositorio.Get(_n, outro)));
        }

        // Promotion _n active, _n + 1 ended; the product in both, the other one in the ended one only.
        private void Promocoes(string produto, string outro)
        {
            const string inserirProduto = "insert into PRODUTOCAD (CODPRO, QTULTCOMP, ICMULTCOMP) values (@p0, 0, 0)";
            _banco.Executar(inserirProduto, produto);
            _banco.Executar(inserirProduto, outro);
            const string promocao = "insert into PROMOCAO (OID, INICIO, TERMINO) values (@p0, @p1, @p2)";
            _banco.Executar(promocao, _n, _ontem, _amanha);
            _banco.Executar(promocao, _n + 1, _ontem.AddDays(-9), _ontem);
            const string item = "insert into PRODUTOPROMOCAO (OID, RPROMOCAO, CODIGOEXTERNO1, PRECO, QTDEOFERTADA) values (@p0, @p1, @p2, @p3, 5)";
            _banco.Executar(item, _n, _n, produto, 7d);
            _banco.Executar(item, _n + 1, _n + 1, produto, 8d);
            _banco.Executar(item, _n + 2, _n + 1, outro, 9d);
        }
    }
}
