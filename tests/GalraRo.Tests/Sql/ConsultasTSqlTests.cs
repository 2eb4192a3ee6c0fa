using System;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Fiscal;
using GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Produto;
using GalraRo.Tests.Mappings;
using GalraRo.Transporte.Repositorios;
using NHibernate;
using Xunit;

namespace GalraRo.Tests.Sql
{
    // Given T-SQL queries (hints, TOP, paged listings, CONVERT) through the program's repositories, or as given
    // through NHibernate's session, on the mappings' fixture with the T-SQL driver (stubs/sql/TSqlDriver).
    [Collection(nameof(SchemaExportCollection))]
    public class ConsultasTSqlTests
    {
        private readonly SchemaExportFixture _banco;
        private readonly ISessionFactory _sessoes;
        private readonly int _n = new Random().Next(100000, 100000000);

        public ConsultasTSqlTests(SchemaExportFixture banco)
        {
            _banco = banco;
            _sessoes = banco.Sessoes();
        }

        // HistoricoExpedicaoRepository.ObterDataPrevisaoEntrega: "select TOP 1 dtprevent from histentcad (NOLOCK) where
        // numord = :numOrdemNotaSaida and tipohist = '3'": one row of the shipment's type 3 history.
        [Fact]
        public void TopOneGivesOneRowOfTheShipmentHistory()
        {
            var previsao = DateTime.Today.AddDays(5);
            foreach (var (tipo, data) in new[] { ("3", previsao), ("3", previsao), ("4", previsao.AddDays(9)) })
                _banco.Inserir("HISTENTCAD", ("ID", _banco.Executar("select coalesce(max(id), 0) + 1 from histentcad")), ("NUMORD", _n), ("TIPOHIST", tipo), ("DTPREVENT", data));

            Assert.Equal(previsao, new HistoricoExpedicaoRepository { SessionFactory = _sessoes }.ObterDataPrevisaoEntrega(_n));
        }

        // ProdutoSkuECommerceRepository.ListarProdutosIntegracaoCatalogo: "WITH Paginacao AS (SELECT ROW_NUMBER() OVER
        // (...) as 'RowNumber', ... (NOLOCK) ... S.PRODUTOSEMVARIACAO = 1 UNION ALL ... = 0 ...) ... WHERE RowNumber
        // BETWEEN ...": a platform's catalogue page, a product without variations named by its product row, one with
        // variations by its SKU row.
        [Fact]
        public void ThePagedCatalogueListsTheProductsOfThePlatform()
        {
            _banco.Inserir("ITEM", ("OID", _n), ("NOME", "ativo"));
            _banco.Inserir("PRODUTO_ECOMMERCE", ("ID", _n), ("NOME", "A produto"), ("OIDSTATUSCATALOGO", _n));
            _banco.Inserir("PRODUTO_ECOMMERCE", ("ID", _n + 1), ("NOME", "B produto"), ("OIDSTATUSCATALOGO", _n));
            _banco.Inserir("SKU_PRODUTO_ECOMMERCE", ("ID", _n), ("RPLATAFORMA", _n), ("RPRODUTOECOMMERCE", _n), ("PRODUTOSEMVARIACAO", true), ("NOME", "A sku"), ("OIDSTATUSCATALOGO", _n));
            _banco.Inserir("SKU_PRODUTO_ECOMMERCE", ("ID", _n + 1), ("RPLATAFORMA", _n), ("RPRODUTOECOMMERCE", _n + 1), ("PRODUTOSEMVARIACAO", false), ("NOME", "C sku"), ("OIDSTATUSCATALOGO", _n));
            _banco.Inserir("SKU_PRODUTO_ECOMMERCE", ("ID", _n + 2), ("RPLATAFORMA", _n + 1), ("RPRODUTOECOMMERCE", _n + 1), ("PRODUTOSEMVARIACAO", false), ("NOME", "D outra"), ("OIDSTATUSCATALOGO", _n));

            var pagina = new ProdutoSkuECommerceRepository { SessionFactory = _sessoes }.ListarProdutosIntegracaoCatalogo(_n, 0, "", 0, 10, 1);

            Assert.Equal(new[] { ("A produto", false), ("C sku", true) }, pagina.Entities.Select(p => (p.Nome, p.VariacaoDeProduto)));
            Assert.Equal(2, pagina.RowsCount);
        }

        // ItemNotaFiscalEntradaRepository.ObterIdItemCoranteNotaEntrada: "SELECT ITE.ID ... UNION ALL SELECT ITE.ID ...
        // ORDER BY ITE.ID": the other items of a returned invoice with the item's tint, in order, but no base component.
        [Fact]
        public void TheTintsOtherItemsComeInOrderAfterAUnion()
        {
            _banco.Inserir("NFENTRACAD", ("NUMORD", _n), ("TPO", "9.1"));
            foreach (var (id, produto, tinta, componente) in new[] { (3, "P3", 5, "C"), (1, "P1", 5, "C"), (2, "P2", 5, "C"), (4, "P4", 6, "C"), (5, "P5", 5, "B") })
            {
                _banco.Inserir("ITNFENTCAD", ("NUMORD", _n), ("ITEM", id.ToString()), ("ID", _n + id), ("CODPRO", produto + _n));
                _banco.Inserir("ITNFSAICAD", ("NUMORD", _n), ("ITEM", id.ToString()), ("ID", _n + id), ("CODPRO", produto + _n), ("ITEMPEDIDO", _n + id));
                _banco.Inserir("ITEMCLICAD", ("ITEM", _n + id), ("NUMPED", _n), ("NUMORDRET", 0));
                _banco.Inserir("ITEMCLICOMPLEMENTO", ("RITEM", _n + id), ("IDTINTA", tinta));
                _banco.Inserir("COMPLEMENTOPRODUTO", ("CODPRO", produto + _n), ("TIPOCOMPONENTE", componente));
            }
            _banco.Inserir("ITEMFATURADO", ("ID", _n), ("PEDIDO", _n), ("ITEM", _n + 1));

            var itens = new ItemNotaFiscalEntradaRepository { SessionFactory = _sessoes }.ObterIdItemCoranteNotaEntrada(_n + 1, _n);

            Assert.Equal(new[] { _n + 2, _n + 3 }, itens);
        }

        // QueryHintInterceptor (011) adds " OPTION(RECOMPILE)" to the query with its given FROM clause, which also joins
        // the text key CHAVEPRIMARIA to the invoice number and tests it with ISNULL and ISNUMERIC: the query runs
        // without the hint and finds the invoice's control.
        [Fact]
        public void TheRecompileHintGoesAndTheInvoiceFindsItsControl()
        {
            const string from = "FROM NFSAIDACAD this_ left outer join COMPLNFFAT this_1_ on this_.NUMORD=this_1_.NUMORD left outer join COMPLEMENTONFSAIDA this_2_ on this_.NUMORD=this_2_.NUMORD left outer join CONTROLEINTEGRACAO controlein4_ on this_.NUMORD=controlein4_.CHAVEPRIMARIA and ((ISNULL(controlein4_.CHAVEPRIMARIARELACIONADA, '') = '') AND (ISNUMERIC(controlein4_.CHAVEPRIMARIA) = 1) AND (controlein4_.OIDOPERACAO = 38656)) and ( (controlein4_.OIDINTEGRACAO = ? and controlein4_.OIDSTATUS = ?) ) inner join FILIALCAD filialalia1_ on this_.FILIAL=filialalia1_.FILIAL and ( filialalia1_.FILIAL <> '')  inner join PESSOA pessoaalia2_ on filialalia1_.OID=pessoaalia2_.OID inner join ADITIVO aditivoali3_ on pessoaalia2_.OID=aditivoali3_.RITEM WHERE";
            _banco.Inserir("NFSAIDACAD", ("NUMORD", _n), ("FILIAL", "F" + _n % 1000));
            _banco.Inserir("FILIALCAD", ("OID", _n), ("FILIAL", "F" + _n % 1000));
            _banco.Inserir("PESSOA", ("OID", _n));
            _banco.Inserir("ADITIVO", ("OID", _n), ("RITEM", _n));
            _banco.Inserir("CONTROLEINTEGRACAO", ("CHAVEPRIMARIA", _n.ToString()), ("OIDOPERACAO", 38656), ("OIDINTEGRACAO", (int)TipoIntegracaoSistema.WMS), ("OIDSTATUS", 38618));

            using (var sessao = _sessoes.OpenSession())
                Assert.Equal(38618, sessao.CreateSQLQuery("SELECT controlein4_.OIDSTATUS " + from + " this_.NUMORD = ?")
                    .SetInt32(0, (int)TipoIntegracaoSistema.WMS).SetInt32(1, 38618).SetInt32(2, _n).UniqueResult<int>());
        }

        // CONVERT as given in ContaPagarRepository ("CONVERT(CHAR(10),CP.VENCIMENTO,103)", "CONVERT(DECIMAL(12, 2),
        // REPLACE(SVALOR, ',', '.'))") and EstoqueProdutoFilialRepository ("ISNULL(EE.DATAENVIO,
        // CONVERT(DATETIME,'01/01/1900',103))"), on the mappings' tables: a date written and read in style 103
        // (dd/mm/yyyy), and a decimal from text.
        [Fact]
        public void ConvertWritesAndReadsDatesInStyle103()
        {
            _banco.Inserir("CONTAAPAGAR", ("OID", _n), ("VENCIMENTO", new DateTime(2026, 12, 25)));
            _banco.Inserir("ADITIVO", ("OID", _n), ("RITEM", _n), ("RDEFINICAO", 37538), ("SVALOR", "1234,5"));
            _banco.Inserir("ESTOQUE_ARMAZEM_ECOMMERCE", ("ID", _n));

            using (var sessao = _sessoes.OpenSession())
            {
                var linha = sessao.CreateSQLQuery(
                    "SELECT (SELECT CONVERT(CHAR(10),CP.VENCIMENTO,103) FROM CONTAAPAGAR CP (NOLOCK) WHERE CP.OID = :oid), " +
                    "(SELECT CONVERT(DECIMAL(12, 2), REPLACE(SVALOR, ',', '.')) FROM ADITIVO (NOLOCK) WHERE RDEFINICAO = 37538 AND RITEM = :oid), " +
                    "(SELECT ISNULL(EE.DATAENVIO, CONVERT(DATETIME,'01/01/1900',103)) FROM ESTOQUE_ARMAZEM_ECOMMERCE EE (NOLOCK) WHERE EE.ID = :oid)")
                    .SetInt32("oid", _n).UniqueResult<object[]>();

                Assert.Equal(new object[] { "25/12/2026", 1234.50m, new DateTime(1900, 1, 1) }, linha);
            }
        }

        // As given in ClienteRepository.ListarDocumentosQuitados, on the receivables' table: "CASE WHEN
        // PAGAMENTO>VENCIMENTO THEN CAST(PAGAMENTO-VENCIMENTO AS INT) ELSE 0 END as DiasAtraso", the days a payment
        // came late (datetime minus datetime cast to int: the cast setup-db.sh makes as the server's superuser).
        [Fact]
        public void DaysLateAreADatetimeDifferenceCastToInt()
        {
            _banco.Inserir("CONTAARECEBER", ("OID", _n), ("VENCIMENTO", new DateTime(2026, 1, 3)), ("PAGAMENTO", new DateTime(2026, 1, 10)));
            _banco.Inserir("CONTAARECEBER", ("OID", _n + 1), ("VENCIMENTO", new DateTime(2026, 1, 10)), ("PAGAMENTO", new DateTime(2026, 1, 3)));

            using (var sessao = _sessoes.OpenSession())
                Assert.Equal(new[] { 7, 0 }, sessao.CreateSQLQuery("SELECT CASE WHEN PAGAMENTO>VENCIMENTO THEN CAST(PAGAMENTO-VENCIMENTO AS INT) ELSE 0 END as DiasAtraso " +
                    "FROM CONTAARECEBER C (NOLOCK) WHERE C.OID IN (:oid, :outro) ORDER BY C.OID").SetInt32("oid", _n).SetInt32("outro", _n + 1).List<int>());
        }
    }
}
