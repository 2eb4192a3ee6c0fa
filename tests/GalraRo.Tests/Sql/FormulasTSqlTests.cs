using System;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Dominio.Repositorios;
using GalraRo.Financeiro.Repositorios;
using GalraRo.Tests.Mappings;
using GalraRo.Venda.Repositorios;
using GalraRo.Vendedor.Repositorios;
using NHibernate;
using Xunit;

namespace GalraRo.Tests.Sql
{
    // The maps' T-SQL (formulas, collection filters) and other given SQL of expressions, through the program's
    // repositories on the mappings' fixture with the T-SQL driver (stubs/sql/TSqlDriver).
    [Collection(nameof(SchemaExportCollection))]
    public class FormulasTSqlTests
    {
        private readonly SchemaExportFixture _banco;
        private readonly ISessionFactory _sessoes;
        private readonly int _n = new Random().Next(100000, 100000000);

        public FormulasTSqlTests(SchemaExportFixture banco)
        {
            _banco = banco;
            _sessoes = banco.Sessoes();
        }

        // VendedorMap: "(select top 1 isnull(pi.numped,'') from pediclicad pi where pi.codvend = codvend order by
        // pi.numped desc)", which NHibernate writes "select this_.top 1 ..." (TOP taken for a column): the seller's
        // latest order and its branch; ISNULL's blank text for a number.
        [Fact]
        public void TopInAFormulaGivesTheSellersLatestOrder()
        {
            var vendedor = "V" + _n % 10000;
            _banco.Inserir("VENDEDOCAD", ("CODVEND", vendedor), ("NOME", "VENDEDOR " + _n), ("RPESSOA", _n));
            _banco.Inserir("PEDICLICAD", ("NUMPED", _n), ("CODVEND", vendedor), ("FILIAL", "F1"));
            _banco.Inserir("PEDICLICAD", ("NUMPED", _n + 1), ("CODVEND", vendedor), ("FILIAL", "F2"));

            var lido = new VendedorRepository { SessionFactory = _sessoes }.ListarPorNome("VENDEDOR " + _n).Single();

            Assert.Equal((_n + 1, "F2"), (lido.UltimoPedido, lido.FilialUltimoPedido));
        }

        // ContaReceberMap: "(SELECT top 1 DO.VALORNAMOEDA1 FROM DOCDEORIGEM DO WHERE DO.OID = OID)-CREDITOACUMULADO",
        // DO being a word PostgreSQL reserves: the document's value less what was paid.
        [Fact]
        public void AFormulaAliasedDoGivesTheAmountStillDue()
        {
            _banco.Inserir("ITEM_R", ("OID", _n));
            _banco.Inserir("DOCDEORIGEM", ("OID", _n), ("VALORNAMOEDA1", 100m));
            _banco.Inserir("CONTAARECEBER", ("OID", _n), ("CREDITOACUMULADO", 40m));
            _banco.Inserir("RELACIONANOTACREDITOORCAMENTO", ("ID", _n), ("ROIDNOTACREDITO", _n));

            var conta = new ContaReceberRepository { SessionFactory = _sessoes }.Get(_n);

            Assert.Equal(60, Convert.ToDouble(conta.ValorPendente));
        }

        // PedidoMap: the order's integration controls by CHAVEPRIMARIA (text) = NUMPED (a number), with
        // "(ISNUMERIC(CHAVEPRIMARIA) = 1)": the numeric key of that order only, not a key that is no number.
        [Fact]
        public void ATextKeyMatchesTheOrdersNumber()
        {
            _banco.Inserir("PEDICLICAD", ("NUMPED", _n));
            _banco.Inserir("PEDICLICOMPLEMENTO", ("NUMPED", _n));
            foreach (var (chave, observacao) in new[] { (_n.ToString(), "pedido"), ((_n + 1).ToString(), "outro"), ("X" + _n, "texto") })
                _banco.Inserir("CONTROLEINTEGRACAO", ("CHAVEPRIMARIA", chave), ("OBSERVACAO", observacao), ("OIDINTEGRACAO", (int)TipoIntegracaoSistema.WMS),
                    ("OIDOPERACAO", (int)OperacaoIntegracaoSistema.ConferenciaPedidoVenda), ("OIDSTATUS", (int)SituacaoIntegracaoSistema.PendenteEnvio));

            var pedido = new PedidoRepository { SessionFactory = _sessoes }.Obter(_n);

            Assert.Equal(new[] { "pedido" }, pedido.ControleIntegracao.Select(c => c.Observacao));
        }

        // ItemRepository.ObterBancoDeDados: "select @@SERVERNAME+ ' - '+DB_NAME()", strings joined with +.
        [Fact]
        public void ServerAndDatabaseNamesAreJoinedWithPlus()
        {
            var nome = new ItemRepository { SessionFactory = _sessoes }.ObterBancoDeDados();

            Assert.EndsWith(" - galraro", nome);
            Assert.Equal(_banco.Executar("select current_setting('cluster_name')") + " - galraro", nome);
        }
    }
}
