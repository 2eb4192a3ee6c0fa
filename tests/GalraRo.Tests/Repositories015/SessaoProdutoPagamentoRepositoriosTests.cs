using System;
using GalraRo.Produto.Repositorios.Preco;
using GalraRo.Seguranca.Repositorios;
using GalraRo.Tests.Mappings;
using NHibernate;
using Xunit;

namespace GalraRo.Tests.Repositories015
{
    // The repositories written for interfaces that nothing implemented, on the mappings' fixture (PostgreSQL).
    [Collection(nameof(SchemaExportCollection))]
    public class SessaoProdutoPagamentoRepositoriosTests
    {
        private readonly SchemaExportFixture _banco;
        private readonly int _n = new Random().Next(100000, 100000000);

        public SessaoProdutoPagamentoRepositoriosTests(SchemaExportFixture banco) => _banco = banco;

        private ISessionFactory Sessoes => (ISessionFactory)_banco.SessionFactoryObject.GetObject();

        // Login (UsuarioRules.FazerLoginUsuario) reuses the station's open session of use; a closed one or another
        // station's does not count, and a station without one gets 0 (a new session is started).
        [Fact]
        public void ObterSessaoUsoCorrenteGivesTheStationsOpenSession()
        {
            const string sessao = "insert into SESSAODEUSO (OID, SITUACAO) values (@p0, @p1)";
            _banco.Executar(sessao, _n, 1);
            _banco.Executar(sessao, _n + 1, 3);
            _banco.Executar(sessao, _n + 2, 1);
            const string aplicativo = "insert into SESSAOAPLICATIVO (OID, RSESSAODEUSO, RAPLICATIVO, RUSUARIO, ESTACAO) values (@p0, @p1, 1, 1, @p2)";
            _banco.Executar(aplicativo, _n, _n, "E" + _n);
            _banco.Executar(aplicativo, _n + 1, _n + 1, "E" + _n);
            _banco.Executar(aplicativo, _n + 2, _n + 2, "F" + _n);
            var repositorio = new SessaoDeUsoRepository { SessionFactory = Sessoes };

            Assert.Equal((_n, 0), (repositorio.ObterSessaoUsoCorrente("E" + _n), repositorio.ObterSessaoUsoCorrente("G" + _n)));
        }

        // Price of a product in a sale area (ProdutoService, ProdutoPromocao): the row of that product and that area.
        [Fact]
        public void ObterGivesThePriceOfTheProductInTheArea()
        {
            // Product and area codes are numeric: ProdutoAreaVenda's hash joins them into one Int32.
            int area = _n % 1000;
            string produto = (_n / 1000).ToString(), outro = (_n / 1000 + 1).ToString();
            const string inserirProduto = "insert into PRODUTOCAD (CODPRO, QTULTCOMP, ICMULTCOMP) values (@p0, 0, 0)";
            _banco.Executar(inserirProduto, produto);
            _banco.Executar(inserirProduto, outro);
            const string inserirArea = "insert into AREAVENCAD (AREAVEND, DESCR) values (@p0, @p1)";
            _banco.Executar(inserirArea, area, "A");
            _banco.Executar(inserirArea, area + 1, "B");
            const string preco = "insert into AREAPRECAD (AREAVEND, CODPRO, DESCR, PRECOVEN, PRECOMINIMO) values (@p0, @p1, @p2, 1, 1)";
            _banco.Executar(preco, area, produto, "certo");
            _banco.Executar(preco, area + 1, produto, "outra area");
            _banco.Executar(preco, area, outro, "outro produto");
            var repositorio = new ProdutoAreaVendaRepository { SessionFactory = Sessoes };

            Assert.Equal("certo", repositorio.Obter(produto, area).Descricao);
        }
    }
}
