using System;
using System.Linq;
using GalraRo.Comum.Contratos;
using GalraRo.Produto.Contratos;
using GalraRo.Integracao.Contratos;
using GalraRo.Produto.Servicos;
using GalraRo.Tests.Sql;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Consultar (the stock rows from Fenix, then each row's product through ProdutoService.ObterProduto), the stock
    // listings for integration and for e-commerce (given T-SQL with NOLOCK, 'RowNumber' and CONVERT(DATETIME, ..., 103)),
    // the depots' stock and the reservations run here.
    [Collection(nameof(HostCollection))]
    public class EstoqueServiceHostTests
    {
        private readonly HostFixture _banco;

        public EstoqueServiceHostTests(HostFixture banco) => _banco = banco;

        // The Fenix component's stock class gives the product's stock in the branch (ITEMFILEST: quantity, reserved and
        // free); each row's description is then the product's own, as ProdutoService.ObterProduto loads it (its long
        // description with UTILIZAR_DESCRICAO_LONGA_PRODUTOS).
        [Fact]
        public void ConsultarGivesTheStockOfTheBranchWithTheProductsDescription()
        {
            _banco.ParametrosProduto(4920, ("UTILIZAR_DESCRICAO_LONGA_PRODUTOS", "S"));
            _banco.Executar("insert into produtocad (codpro, descr, precoven, qtultcomp, icmultcomp) values ('P4931', 'Tinta 4931', 30, 0, 0)");
            _banco.Executar("insert into complementoproduto (codpro, descricaolonga) values ('P4931', 'Tinta esmalte 4931 3,6L')");
            _banco.Inserir("itemfilest", "codpro, filial, id, quant, qtdereserv", "P4931", "49", 4932, 12d, 5d);
            _banco.Inserir("itemfilest", "codpro, filial, id, quant, qtdereserv", "P4931", "50", 4933, 8d, 0d);

            Assert.Equal("1: P4931 49 Tinta esmalte 4931 3,6L 12 7", HostFixture.Chamar<IEstoqueService>(s =>
            {
                var pagina = s.Consultar(new FiltrosConsultarEstoqueContract { Codigo = "P4931", CodigoFilial = "49", NumeroPagina = 1, TamanhoPagina = 10 });
                return pagina.RowsCount + ": " + string.Join(", ", pagina.Entities.Select(e => $"{e.Codigo} {e.Filial} {e.Descricao} {e.Quantidade:0} {e.QuantidadeDisponivel:0}"));
            }));
        }

        // Salvar makes a product's stock row at a branch that has none, its quantities 0 and its ID the database's.
        [Fact]
        public void SalvarMakesTheStockRowsOfProductsAtABranchThatHadNone()
        {
            foreach (var codigo in new[] { "P38A", "P38B" })
                _banco.Inserir("produtocad", "codpro, descr", codigo, "Tinta " + codigo);

            Assert.Equal("True True", HostFixture.Chamar<IEstoqueService>(s => s.Salvar("P38A", "F38") + " " + s.Salvar("P38B", "F38")));
            Assert.Equal("P38A 0 0, P38B 0 0; 2 ids", _banco.Executar("select string_agg(codpro || ' ' || quant || ' ' || qtdereserv, ', ' order by codpro) || '; ' || " +
                                                                    "count(distinct id) || ' ids' from itemfilest where filial = 'F38'"));
        }

        // A branch's stock is listed for integration when the branch holds a stock-group datum (TipoDadoAdicional.GrupoEstoque).
        [Fact]
        public void ConsultarProdutoFilialEstoqueIntegracaoListsTheStockOfTheBranch()
        {
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, @p1, 'Filial 48')", 4801, "48");
            _banco.Executar("insert into pessoa (oid, razaosocial) values (@p0, 'Filial 48')", 4801);
            _banco.Executar("insert into categoria_r (oid, nome) values (@p0, 'Grupo de estoque') on conflict do nothing", 39489);
            _banco.Executar("insert into dadoadicional (oid, rtipo) values (@p0, 39489)", 4802);
            _banco.Executar("insert into aditivo (oid, ritem, rdefinicao) values (@p0, @p1, @p2)", 4803, 4801, 4802);
            foreach (var (codigo, descricao, confere) in new[] { ("P4801", "Tinta acrílica 18L", true), ("P4802", "Massa corrida", false) })
            {
                _banco.Executar("insert into produtocad (codpro, descr, status, pesounit, faconv, faconv3, confcodigo, qtultcomp, icmultcomp) values (@p0, @p1, 'A', 18.5, 1, 1, @p2, 0, 0)", codigo, descricao, confere);
                _banco.Executar("insert into complementoproduto (codpro, pesobruto, faconv4, vendaminima) values (@p0, 19, 1, 1)", codigo);
                _banco.Executar("insert into itemfilest (codpro, filial, id, quant, estminimo, vendaminima, qtultrec, qtmincompr) values (@p0, '48', @p1, 30, 5, 2, 0, 0)", codigo, codigo == "P4801" ? 4801 : 4802);
            }

            Assert.Equal("48 P4801 Tinta acrílica 18L 18.5 5", HostFixture.Chamar<IEstoqueService>(s => string.Join(", ",
                s.ConsultarProdutoFilialEstoqueIntegracao(new FiltroProdutoEstoqueIntegracaoContract { OidFilial = 4801, NumeroPagina = 1, TamanhoPagina = 10 })
                    .Entities.Select(e => $"{e.CodigoFilial} {e.CodigoProduto} {e.Descricao} {e.PesoLiquido.ToString(System.Globalization.CultureInfo.InvariantCulture)} {e.QuantidadeEstoqueMinimo}"))));
        }

        // A platform's e-commerce stock (warehouse 4851 of platform 38729, supplied by branch 49): a SKU's free stock of
        // the branch (quantity less reserved and showroom) while it changed after its last send; a SKU never sent
        // counts from 01/01/1900, a SKU sent after its last change is left out.
        [Fact]
        public void ConsultarEstoqueECommerceListsTheSkusWhoseStockChangedSinceTheirLastSend()
        {
            _banco.Inserir("ARMAZEM_ECOMMERCE", ("ID", 4851), ("CODIGO", "A48"), ("RPLATAFORMA", 38729), ("DESATIVADO", 0), ("PERCENTUALESTOQUE", 100m));
            _banco.Inserir("ARMAZEM_FILIAL_ECOMMERCE", ("RARMAZEM", 4851), ("RFILIAL", 4851));
            _banco.Inserir("FILIALCAD", ("OID", 4851), ("FILIAL", "49"));
            _banco.Inserir("PRODUTO_ECOMMERCE", ("ID", 4851), ("CODIGO", 9001), ("NOME", "Tinta"), ("DESATIVADO", 0));
            foreach (var (codigo, sku) in new[] { ("P4851", 4851), ("P4852", 4852) })
            {
                _banco.Inserir("PRODUTOCAD", ("CODPRO", codigo), ("DESCR", "Tinta " + codigo), ("CODINTERNO", "I" + sku));
                _banco.Inserir("COMPLEMENTOPRODUTO", ("CODPRO", codigo));
                _banco.Inserir("ITEMFILEST", ("CODPRO", codigo), ("FILIAL", "49"), ("ID", sku), ("QUANT", 20.0), ("QTDERESERV", 5.0), ("QUANTMOSTRUARIO", 1.0),
                    ("DATAULTIMAATUALIZACAOESTOQUE", new DateTime(2026, 3, 2)));
                _banco.Inserir("SKU_PRODUTO_ECOMMERCE", ("ID", sku), ("CODPRO", codigo), ("RPLATAFORMA", 38729), ("CODIGO", sku + 5000), ("NOME", "Tinta 18L " + codigo),
                    ("REFERENCIA", "R" + sku), ("RPRODUTOECOMMERCE", 4851), ("MULTIPLICADORUNIDADE", 1m), ("ESTOQUEINFINITO", false), ("DESATIVADO", false), ("PRODUTOSEMVARIACAO", false));
            }
            _banco.Inserir("ESTOQUE_ARMAZEM_ECOMMERCE", ("ID", 4852), ("RARMAZEM", 4851), ("CODPRO", "P4852"), ("QUANTIDADE", 14m), ("DATAENVIO", new DateTime(2026, 3, 3)));

            Assert.Equal("1: P4851 R4851 9851 9001 A48 14 5 14", HostFixture.Chamar<IEstoqueService>(s =>
            {
                var resultado = s.ConsultarEstoqueECommerce(38729, 0, 0, "", "", 10, 1);
                return resultado.HasError ? resultado.Error.UserMessage : resultado.Data.RowsCount + ": " + string.Join(", ", resultado.Data.Entities.Select(e =>
                    $"{e.CodigoProdutoErp} {e.CodigoProdutoIntegrador} {e.IdProdutoIntegrador} {e.IdProdutoPrincipalIntegrador} {e.CodigoArmazemIntegrador} {e.QuantidadeDisponivelErp:0} {e.QuantidadeReservadaErp:0} {e.QuantidadeDisponivelASerIntegrada}"));
            }));
        }

        // The Fenix component's stock classes: a product's stock in a branch's depots (ITEMDEPEST) and the order items
        // that reserve it there (ITEMCLICAD, RESERVA 'S', what is still to be delivered); a product reserved nowhere is
        // the program's "not found".
        [Fact]
        public void ConsultarReservasProdutoListsTheOrdersReservingAProductWithItsDepotStock()
        {
            _banco.Executar("insert into itemdepest (codpro, filial, deposito, id, quant) values ('P4901', '49', 'D1', @p0, 5), ('P4901', '49', 'D2', @p1, 6), ('P4901', '50', 'D1', @p2, 9)", 4901, 4902, 4903);
            _banco.Executar("insert into cliente_r (oid, nome) values (@p0, 'Cliente 4904')", 4904);
            _banco.Inserir("pediclicad", "numped, dtpedido, sitven, codclie", 4905, new DateTime(2026, 1, 5), "A", 4904);
            _banco.Inserir("itemclicad", "item, numped, codpro, quant, quantent, filial, reserva", 4906, 4905, "P4901", 3.0, 1.0, "49", "S");
            _banco.Inserir("itemclicad", "item, numped, codpro, quant, quantent, filial, reserva", 4907, 4905, "P4901", 8.0, 0.0, "49", "N");

            Assert.Equal("11", HostFixture.Chamar<IEstoqueService>(s => s.ConsultarEstoqueDeposito("P4901", "49").ToString()));
            Assert.Equal("4905:Cliente 4904:2:11", HostFixture.Chamar<IEstoqueService>(s => string.Join(",",
                s.ConsultarReservasProduto(new FiltrosListarProdutosContract { Codigo = "P4901", CodigoFilial = "49", NumeroPagina = 1, TamanhoPagina = 10 }).Entities
                    .Select(r => $"{r.NumeroPedido}:{r.NomeCliente}:{r.QuantidadeReservada}:{r.QuantidadeDeposito}"))));
            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", HostFixture.Chamar<IEstoqueService>(s =>
                s.ConsultarReservasProduto(new FiltrosListarProdutosContract { Codigo = "P4901", CodigoFilial = "50", NumeroPagina = 1, TamanhoPagina = 10 }).RowsCount.ToString()));
        }

        // The Fenix component's products out of stock: those no branch holds free (ITEMFILEST less reserved) of, by the
        // description in part, by code.
        [Fact]
        public void ListarProdutosForaEstoqueListsTheProductsNoBranchHoldsFree()
        {
            foreach (var codigo in new[] { "P3241", "P3242", "P3243" })
                _banco.Inserir("produtocad", "codpro, descr, unid1, precoven", codigo, "Tinta Q3240 " + codigo, "GL", 20.0);
            _banco.Inserir("itemfilest", "codpro, filial, id, quant, qtdereserv", "P3242", "32", 3242, 5d, 0d);
            _banco.Inserir("itemfilest", "codpro, filial, id, quant, qtdereserv", "P3243", "32", 3243, 2d, 2d);

            Assert.Equal("P3241 0, P3243 0", HostFixture.Chamar<IEstoqueService>(s => string.Join(", ",
                s.ListarProdutosForaEstoque(new PesquisaProdutosForaEstoqueContract { Descricao = "q3240", Ordem = "CODIGO", NumeroPagina = 1, TamanhoPagina = 10 })
                    .Entities.Select(p => $"{p.Codigo} {p.Quantidade}"))));
        }
    }
}
