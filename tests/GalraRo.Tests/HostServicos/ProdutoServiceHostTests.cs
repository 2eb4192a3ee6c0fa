/*
 * Integration tests that seed rows through the shared HostFixture (Executar, Inserir,
 * ParametrosProduto, UsuarioNaFilial) and then call IProdutoService, anonymously through
 * HostFixture.Chamar or as a user through ClienteUsuario.Chamar. Each call reduces its result to
 * one string, and the test compares that string with the expected text. Where a call ends in the
 * program's not-found exception, Chamar gives that exception's type and message in place of the
 * lambda's value, as the not-found assertions show. Each test seeds codes from its own number
 * range, and where a listing can hold other rows, the test filters down to its own codes before
 * asserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Repositorios;
using GalraRo.Produto.Servicos;
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The classes' listing and the product's loads (the program's own mappings), and the product enquiries and taxes of
    // the Fenix component run here.
    [Collection(nameof(HostCollection))]
    public class ProdutoServiceHostTests
    {
        /// <summary>
        /// Collection fixture shared by every test class in HostCollection; it gives these tests
        /// their database access.
        /// </summary>
        private readonly HostFixture _banco;

        /// <summary>
        /// xUnit passes the collection's single fixture instance to the constructor.
        /// </summary>
        public ProdutoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListarClassesFindsClassesByDescriptionAndPreSalesSearchFindingNothingIsReported()
        {
            // Two descriptions contain "Q4700" and one does not, so the lower-case filter "q4700"
            // must match regardless of case and must leave out "Pincéis".
            foreach (var (codigo, descricao) in new[] { ("4701", "Tintas Q4700"), ("4702", "Vernizes Q4700"), ("4703", "Pincéis") })
                _banco.Executar("insert into classifcad (clasprod, descr, anal, atualizadoem, id, codigo_gnre) values (@p0, @p1, 1, now(), 0, 0)", codigo, descricao);

            // The ordering by code keeps the assertion independent of the service's own order; the
            // expected text holds exactly the two Q4700 classes.
            Assert.Equal("4701 Tintas Q4700, 4702 Vernizes Q4700", HostFixture.Chamar<IProdutoService>(s => string.Join(", ",
                s.ListarClasses(new FiltrosListarClassesContract { Descricao = "q4700", NumeroPagina = 1, TamanhoPagina = 10 })
                    .Entities.OrderBy(c => c.Codigo).Select(c => c.Codigo + " " + c.Descricao))));

            // No pre-sale matches "Q4799 nenhuma", and the service throws not-found instead of
            // returning an empty page; the expected text is what Chamar reports for that
            // exception.
            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", HostFixture.Chamar<IProdutoService>(s =>
                s.ObterPreVendas(new FiltrosPreVendasContract { Localizar = "Q4799 nenhuma", NumeroPagina = 1, TamanhoPagina = 10 }).RowsCount.ToString()));
        }

        // A product loads with its complement (COMPLEMENTOPRODUTO): shown by its long description
        // (UTILIZAR_DESCRICAO_LONGA_PRODUTOS), its reference taken from its other references when it has none, priced by
        // its active offer (PRECO_LISTA_OFERTA, OFERTASEST) less the maker's discount, the price without offer beside it;
        // and with its stock in each branch (ITEMFILEST).
        [Fact]
        public void ObterProdutoAndListarFiliaisProdutoLoadTheProductWithItsOfferPriceAndBranchStock()
        {
            // Turns on both the long description and the offer list price for the product calls
            // below.
            _banco.ParametrosProduto(4720, ("UTILIZAR_DESCRICAO_LONGA_PRODUTOS", "S"), ("PRECO_LISTA_OFERTA", "S"));
            // List price 50; the last-purchase quantity and ICMS are seeded as zero.
            _banco.Executar("insert into produtocad (codpro, descr, precoven, qtultcomp, icmultcomp) values ('4721', 'Tinta 4721', 50, 0, 0)");
            // A maker's discount of 10 gives the asserted prices: the offer 40 less 10% is 36, and
            // the list price 50 less 10% is 45.
            _banco.Executar("insert into complementoproduto (codpro, descricaolonga, descfabricante) values ('4721', 'Tinta acrílica fosca 4721 18L', 10)");
            // PRODUTOCAD has no reference for the product, so ObterProduto shows this '98' as
            // Referencia.
            _banco.Executar("insert into prodrefcad (codpro, referencia) values ('4721', '98')");
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, '471', 'Filial 471'), (@p1, '472', 'Filial 472')", 4723, 4724);
            // Branch 471 holds 12 with 5 reserved, so 7 is available; branch 472 holds 3 with none
            // reserved, so 3 is available.
            _banco.Executar("insert into itemfilest (codpro, filial, id, quant, qtdereserv, qtultrec, qtmincompr) values ('4721', '471', @p0, 12, 5, 0, 0), ('4721', '472', @p1, 3, 0, 0, 0)", 4725, 4726);
            // The validity runs from yesterday to tomorrow, so the offer is active on whatever day
            // the test runs; 10 units are offered at 40 and none have been sold.
            _banco.Executar("insert into ofertasest (id, item, codpro, dtvalidini, dtvalidfin, precounit, quantofer, quantvendidaoferta) values (@p0, @p0, 4721, @p1, @p2, 40, 10, 0)",
                4722, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1));

            // Invariant formatting keeps 36 and 45 from depending on the machine's culture;
            // Descricao is the long description from COMPLEMENTOPRODUTO, not 'Tinta 4721'.
            Assert.Equal("4721 98 Tinta acrílica fosca 4721 18L 36 45", HostFixture.Chamar<IProdutoService>(s =>
                s.ObterProduto("4721") is var p ? FormattableString.Invariant($"{p.Codigo} {p.Referencia} {p.Descricao} {p.Preco} {p.PrecoSemOferta}") : null));
            // Stocks are ordered by branch code; each entry reads branch, quantity, reserved,
            // available.
            Assert.Equal("Tinta acrílica fosca 4721 18L: 471 12 5 7, 472 3 0 3", HostFixture.Chamar<IProdutoService>(s => s.ListarFiliaisProduto("4721") is var p
                ? p.Descricao + ": " + string.Join(", ", p.Estoques.OrderBy(e => e.CodigoFilial).Select(e => $"{e.CodigoFilial} {e.Quantidade} {e.QuantidadeReservada} {e.QuantidadeDisponivel}"))
                : null));
        }

        // Under selective offers (OFERTA_SELETIVA) a product on offer is priced at its list price less the maker's
        // discount once, the same as without the offer.
        [Fact]
        public void ObterProdutoUnderSelectiveOffersTakesTheMakersDiscountOnce()
        {
            _banco.ParametrosProduto(4760, ("PRECO_LISTA_OFERTA", "S"), ("OFERTA_SELETIVA", "S"));
            _banco.Executar("insert into produtocad (codpro, descr, precoven, qtultcomp, icmultcomp) values ('4761', 'Tinta 4761', 50, 0, 0)");
            // Only the maker's discount is set, with no long description.
            _banco.Executar("insert into complementoproduto (codpro, descfabricante) values ('4761', 10)");
            // An active offer at 40, like the one in the previous test, which the expected result
            // below does not use.
            _banco.Executar("insert into ofertasest (id, item, codpro, dtvalidini, dtvalidfin, precounit, quantofer, quantvendidaoferta) values (@p0, @p0, 4761, @p1, @p2, 40, 10, 0)",
                4762, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1));

            // Both prices are 50 less 10%, i.e. 45, so the offer price 40 is not applied and the
            // discount is not taken a second time.
            Assert.Equal("45 45", HostFixture.Chamar<IProdutoService>(s =>
                s.ObterProduto("4761") is var p ? FormattableString.Invariant($"{p.Preco} {p.PrecoSemOferta}") : null));
        }

        // With a logged user (the credential's OidUsuario) the product's taxes are asked of the Fenix component for the
        // user's branch: the fiscal class with its IPI rate and tax substitution, the ICMS rate, the message.
        [Fact]
        public void ConsultarTributacaoGivesTheProductsTaxesForTheLoggedUsersBranch()
        {
            // 4731 is the user that ClienteUsuario.Chamar calls as below, and F473 is the branch
            // whose taxes are asked for.
            _banco.UsuarioNaFilial(4731, 4732, "F473", 4730);
            // Fiscal class T4: IPI 5, tax substitution flag 1 (shown as "S"), message code M4.
            _banco.Executar("insert into clafisccad (cf, clasfiscal, percipi, substrib, cm) values ('T4', '3208.10.10', 5, 1, 'M4')");
            _banco.Executar("insert into tabmenscad (cm, discrmens) values ('M4', 'ICMS retido por substituição')");
            // Inserir takes the table, the column list and the values in order; the ICMS rate 18
            // is passed as a double.
            _banco.Inserir("produtocad", "codpro, descr, cf, aliqicms", "P4734", "Verniz 4734", "T4", 18d);

            // Trace of the expected text: T4's NCM 3208.10.10, the product's ICMS 18, T4's IPI 5,
            // substitution "S", then M4 and its text from TABMENSCAD.
            Assert.Equal("3208.10.10 18 5 S M4 ICMS retido por substituição", ClienteUsuario.Chamar<IProdutoService>(4731, s =>
                s.ConsultarTributacao(new FiltrosTributacaoProdutoContract { CodigoProduto = "P4734" }) is var t
                    ? $"{t.ClassificaoFiscal} {t.AliquotaIcmsContribuinte} {t.AliquotaIpi} {t.TemSubstituicaoTributariaSaida} {t.CodigoMensagemContribuinte} {t.DescricaoMensagemContribuinte}"
                    : null));
        }

        // The Fenix component's product enquiries: the purchase availabilities (categories DISPONIBILIDADE_DE_COMPRA_...),
        // the tint systems products name, and the products similar to one (its class's, when the class takes similar
        // ones); a product whose class takes none is the program's "not found".
        [Fact]
        public void ConsultsAvailabilitiesTintSystemsAndSimilarProducts()
        {
            // Category 4711 carries the internal name that marks an availability; 4712 has none
            // and serves as the tint system below.
            _banco.Executar("insert into categoria_r (oid, nome, nomeinterno) values (@p0, 'Encomenda 4711', 'DISPONIBILIDADE_DE_COMPRA_ENCOMENDA'), (@p1, 'Sistema 4712', null)", 4711, 4712);
            _banco.Executar("insert into fornecedor_r (oid, nome) values (@p0, 'Fornecedor 4713')", 4713);
            // Class 4714 takes similar products (1) and class 4715 does not (0).
            foreach (var (classe, similaridade) in new[] { ("4714", 1), ("4715", 0) })
                _banco.Executar("insert into classifcad (clasprod, descr, anal, atualizadoem, id, codigo_gnre, similaridade) values (@p0, 'Classe', 1, now(), 0, 0, @p1)", classe, similaridade);
            // Two products in each class, all from supplier 4713 at price 10.5.
            foreach (var (codigo, descricao, classe) in new[] { ("P4716", "Tinta 4716", "4714"), ("P4717", "Tinta 4717", "4714"), ("P4718", "Pincel 4718", "4715"), ("P4719", "Rolo 4719", "4715") })
                _banco.Inserir("produtocad", "codpro, descr, clasprod, unid1, precoven, codfor", codigo, descricao, classe, "GL", 10.5, 4713);
            _banco.Inserir("complementoproduto", "codpro, sistematintometrico", "P4716", 4712);

            // Contains accepts lists that also hold rows other than the seeded one.
            Assert.Contains("4711:Encomenda 4711", HostFixture.Chamar<IProdutoService>(s => string.Join(",", s.ConsultarDisponibilidade().Select(d => d.Codigo + ":" + d.Nome))));
            Assert.Contains("4712:Sistema 4712", HostFixture.Chamar<IProdutoService>(s => string.Join(",", s.ConsultarSistemaTintometrico().Select(t => t.Codigo + ":" + t.Descricao))));
            // Similar products of P4716 give only P4717, its class mate, and not P4716 itself;
            // InvariantCulture prints 10.5 with a point.
            Assert.Equal("P4717:Tinta 4717:Fornecedor 4713:10.5", HostFixture.Chamar<IProdutoService>(s => string.Join(",",
                s.ConsultarSimilares(new FiltrosListarProdutosContract { Codigo = "P4716", NumeroPagina = 1, TamanhoPagina = 10 }).Entities
                    .Select(p => $"{p.Codigo}:{p.Descricao}:{p.Fornecedor}:{p.PrecoVenda.ToString(System.Globalization.CultureInfo.InvariantCulture)}"))));
            // P4718's class 4715 has similarity 0, so the enquiry ends in not-found.
            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", HostFixture.Chamar<IProdutoService>(s =>
                s.ConsultarSimilares(new FiltrosListarProdutosContract { Codigo = "P4718", NumeroPagina = 1, TamanhoPagina = 10 }).RowsCount.ToString()));
        }

        // The Fenix component's product searches: the classes by name (all of them for ListarTodasClasses), the products
        // aggregated to a product (PRODUTOAGREGADO), the customers' orders still to deliver it in a branch, and its colours
        // (COMPONENTEFORMULA of its component kind) with the legend, its tint system's name.
        [Fact]
        public void SearchesClassesAggregatedProductsPendingOrdersAndColours()
        {
            foreach (var (codigo, descricao) in new[] { ("3201", "Vernizes Q3200"), ("3202", "Tintas Q3200") })
                _banco.Executar("insert into classifcad (clasprod, descr, anal, atualizadoem, id, codigo_gnre) values (@p0, @p1, 1, now(), 0, 0)", codigo, descricao);
            foreach (var (codigo, descricao) in new[] { ("P3211", "Tinta 3211"), ("P3212", "Selador 3212"), ("P3213", "Diluente 3213") })
                _banco.Inserir("produtocad", "codpro, descr, unid1, precoven", codigo, descricao, "GL", 12.5);
            // P3211 aggregates P3212 with quantity 2 and P3213 with quantity 1.
            _banco.Executar("insert into produtoagregado (id, codprosuper, codprosub, quantidade) values (@p0, 'P3211', 'P3212', 2), (@p1, 'P3211', 'P3213', 1)", 3211, 3212);
            _banco.Executar("insert into cliente_r (oid, nome, razaosocial) values (@p0, 'Cliente 3221', 'Cliente 3221 Ltda')", 3221);
            // Order 3222 for customer 3221, with situation "A".
            _banco.Inserir("pediclicad", "numped, dtpedido, sitven, codclie", 3222, new DateTime(2026, 2, 1), "A", 3221);
            // The item orders 5 and has delivered 2, so 3 is still to deliver in branch "32".
            _banco.Inserir("itemclicad", "item, numped, codpro, quant, quantent, filial", 3223, 3222, "P3211", 5.0, 2.0, "32");
            _banco.Executar("insert into categoria_r (oid, nome) values (@p0, 'Sistema 3231')", 3231);
            // Component kind C32 picks the colours below; tint system 3231 supplies the legend
            // "Sistema 3231".
            _banco.Inserir("complementoproduto", "codpro, tipocomponente, sistematintometrico", "P3211", "C32", 3231);
            // Both colours share kind C32, so only the "azul" filter leaves Azul out of the two;
            // each external code is "F" followed by the code.
            foreach (var (codigo, nome) in new[] { ("K3201", "Azul 3201"), ("K3202", "Verde 3202") })
                _banco.Inserir("componenteformula", "codcomponente, codcomponenteexterno, nomecomponente, tipocomponente, inativo, exigefundoloc", codigo, "F" + codigo, nome, "C32", false, false);

            // Page size 1000 lets the seeded classes appear among the others; the Where keeps this
            // test's two, and the assertion expects Tintas before Vernizes.
            Assert.Equal("3202 Tintas Q3200, 3201 Vernizes Q3200", HostFixture.Chamar<IProdutoService>(s => string.Join(", ",
                s.PesquisarClasses(new GalraRo.Comum.Contratos.PesquisaPadraoContract { NumeroPagina = 1, TamanhoPagina = 1000 }).Entities
                    .Where(c => c.Descricao.EndsWith("Q3200")).Select(c => c.Codigo + " " + c.Descricao))));
            Assert.Equal("2", HostFixture.Chamar<IProdutoService>(s => s.ListarTodasClasses().Count(c => c.Descricao.EndsWith("Q3200")).ToString()));
            Assert.Equal("P3213 Diluente 3213 1, P3212 Selador 3212 2", HostFixture.Chamar<IProdutoService>(s => string.Join(", ",
                s.ConsultarAgregados(new FiltrosListarProdutosContract { Codigo = "P3211", NumeroPagina = 1, TamanhoPagina = 10 }).Entities
                    .Select(a => $"{a.Codigo} {a.Descricao} {a.Quantidade}"))));
            // QuantidadeNaoEntregue is 5 ordered less 2 delivered, i.e. 3.
            Assert.Equal("3222 Cliente 3221 3", HostFixture.Chamar<IProdutoService>(s => string.Join(", ",
                s.ConsultarPedidoCliente(new GalraRo.Comum.Contratos.PesquisaPedidoClienteContract { CodigoProduto = "P3211", CodigoFilial = "32", NumeroPagina = 1, TamanhoPagina = 10 })
                    .Entities.Select(p => $"{p.NumeroPedido} {p.Nome} {p.QuantidadeNaoEntregue}"))));
            // Legend and colours come back together; only K3201 "Azul 3201" matches "azul".
            Assert.Equal("Sistema 3231: K3201 FK3201 Azul 3201", HostFixture.Chamar<IProdutoService>(s =>
                s.PesquisarCor(new PesquisarCorContract { CodigoProduto = "P3211", DescricaoCor = "azul", NumeroPagina = 1, TamanhoPagina = 10 }) is var c
                    ? c.Legenda + ": " + string.Join(", ", c.CoresProduto.Entities.Select(k => $"{k.Codigo} {k.CodigoExterno} {k.Nome}")) : null));
        }

        // A product's stock movements in a period: its items of updated, uncancelled outgoing notes (issued in the period)
        // and incoming notes (arrived in the period), with the customer or supplier, or for a transfer the acronyms of the
        // note's branch and of the other branch (their commercial addresses, 1068); not the other product's items. The
        // host runs ProdutoRepository; ProdutoRepositoryFenixWrapper (an internal class, whose query needs no Fenix
        // component) gives the same rows.
        [Fact]
        public void ConsultarMovimentacoesEstoqueListsTheProductsOutgoingAndIncomingItemsInThePeriod()
        {
            // The hierarchy numbers come back as CodTpo next to the names.
            _banco.Executar("insert into tpo_r (oid, nome, hierarquianumero) values (36501, 'Venda 36501', '36501'), (36502, 'Transferência 36502', '36502')");
            // Named items used as the outgoing note's customer and the incoming note's supplier.
            _banco.Executar("insert into item (oid, nome, excluido) values (36503, 'Cliente 36503', 0), (36504, 'Fornecedor 36504', 0)");
            // Each branch gets linked rows at consecutive oids; for F3651 these are province 36511
            // RO, city 36512, address 36513 for the branch, and classification 36514 of that
            // address.
            foreach (var (oid, filial, sigla) in new[] { (36510, "F3651", "RO"), (36520, "F3652", "AC") })
            {
                _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, @p1, @p1)", oid, filial);
                _banco.Executar("insert into provincia (oid, sigla) values (@p0, @p1)", oid + 1, sigla);
                _banco.Executar("insert into cidade (oid, nome, rprovincia) values (@p0, 'Cidade', @p1)", oid + 2, oid + 1);
                _banco.Executar("insert into endereco (oid, ritem, rcidade) values (@p0, @p1, @p2)", oid + 3, oid, oid + 2);
                _banco.Executar("insert into classificacao (oid, ritem, rcategoria) values (@p0, @p1, 1068)", oid + 4, oid + 3);
            }
            // Updated, uncancelled outgoing note issued on 2026-03-10, inside the March period,
            // with an empty transfer branch.
            _banco.Inserir("nfsaidacad", "numord, numnota, filial, filtransf, codclie, tpo, atualiz, est, dtemis, dtcancel", 36530, "036530", "F3651", "", 36503, "36501", true, "1", new DateTime(2026, 3, 10), DBNull.Value);
            // Only the item of product 36500 belongs in the result; the item below is for 36599
            // and must not appear.
            _banco.Inserir("itnfsaicad", "numord, item, id, codpro, quant, preco", 36530, "1", 36531, "36500", 3m, 20d);
            _banco.Inserir("itnfsaicad", "numord, item, id, codpro, quant, preco", 36530, "2", 36532, "36599", 7m, 5d);
            // Uncancelled incoming note that arrived on 2026-03-12, moved between F3651 and F3652;
            // it therefore shows the two branches' acronyms in place of the supplier.
            _banco.Inserir("nfentracad", "numord, numnota, filial, filtransf, codfor, tpo, atualiz, est, dtcheg, dtcancel", 36540, "036540", "F3651", "F3652", 36504, "36502", 1m, "3", new DateTime(2026, 3, 12), DBNull.Value);
            // The unit value comes out as 13, not 12.5: (4 × 12.5 + IPI 2) / 4 = 52 / 4 = 13.
            _banco.Inserir("itnfentcad", "numord, item, id, codpro, quant, preco, valoripi", 36540, "1", 36541, "36500", 4m, 12.5d, 2d);
            _banco.Inserir("itnfentcad", "numord, item, id, codpro, quant, preco, valoripi", 36540, "2", 36542, "36599", 1m, 9d, 0d);
            const string esperado = "036530 2026-03-10 F3651/ Cliente 36503 3 20 Venda 36501 36501 ; " +
                                    "036540 2026-03-12 F3651/F3652 Filial Origem: RO - Filial Destino: AC 4 13 Transferência 36502 36502";

            // The host's ProdutoRepository answers first.
            Assert.Equal(esperado, HostFixture.Chamar<IProdutoService>(s => Movimentacoes(s.ConsultarMovimentacoesEstoque(FiltroMovimentacoes()))));
            // The wrapper is internal, so it is built by reflection with nonPublic set to true.
            var wrapper = (RepositoryBase<GalraRo.Entidades.Produto.Produto>)Activator.CreateInstance(
                typeof(ProdutoRepository).Assembly.GetType("GalraRo.Produto.Repositorios.ProdutoRepositoryFenixWrapper"), true);
            // The wrapper gets the fixture's Spring session factory so that it queries the same
            // database.
            wrapper.SessionFactory = (ISessionFactory)_banco.SessionFactoryObject.GetObject();
            // Both repositories must produce the identical text.
            Assert.Equal(esperado, Movimentacoes(((IProdutoRepository)wrapper).ConsultarMovimentacoesEstoque(FiltroMovimentacoes())));
        }

        // Saving an existing product again stores its new description, price and class in PRODUTOCAD.
        [Fact]
        public void SalvarOfAnExistingProductStoresItsChanges()
        {
            foreach (var (codigo, descricao) in new[] { ("4751", "Tintas 4751"), ("4752", "Vernizes 4752") })
                _banco.Executar("insert into classifcad (clasprod, descr, anal, atualizadoem, id, codigo_gnre) values (@p0, @p1, 1, now(), 0, 0)", codigo, descricao);
            _banco.Executar("insert into clafisccad (cf, clasfiscal, percipi, substrib) values ('T5', '3208.10.51', 5, 0)");
            // The existing product has class 4751 and price 50; Salvar moves it to 4752 at 61.5.
            _banco.Inserir("produtocad", "codpro, descr, precoven, clasprod, qtultcomp, icmultcomp", "P4751", "Tinta 4751", 50d, "4751", 0d, 0d);

            // Salvar returns the saved product's code.
            Assert.Equal("P4751", HostFixture.Chamar<IProdutoService>(s => s.Salvar(new ProdutoContract
            {
                Codigo = "P4751", CodigoNCM = "3208.10.51", DescricaoCurta = "Verniz 4751", Preco = 61.5, CodigoClasse = "4752", Classe = "Vernizes 4752"
            })));
            // trim removes any padding of the class column before the comparison.
            Assert.Equal("Verniz 4751 61.5 4752", _banco.Executar("select descr || ' ' || precoven || ' ' || trim(clasprod) from produtocad where codpro = 'P4751'"));
        }

        /// <summary>
        /// The whole of March 2026, covering both notes' dates; the dates are passed as strings in
        /// the year/month/day form.
        /// </summary>
        private static FiltroMovimentacaoEstoqueContract FiltroMovimentacoes() => new FiltroMovimentacaoEstoqueContract
        {
            codigoProduto = "36500", filtroDataInicio = "2026/03/01 00:00:00", filtroDataFim = "2026/03/31 00:00:00"
        };

        /// <summary>
        /// Ordering by note number makes the result independent of each repository's order, and
        /// 0.## drops trailing zeros, so 20 and 13 print bare.
        /// </summary>
        private static string Movimentacoes(IEnumerable<MovimentacaoEstoqueContract> movimentacoes) => string.Join(" ; ", movimentacoes.OrderBy(m => m.NF)
            .Select(m => FormattableString.Invariant($"{m.NF} {m.DataNF:yyyy-MM-dd} {m.Filial}/{m.FilTransf} {m.ClieFor} {m.Qtde:0.##} {m.ValUnit:0.##} {m.TPO} {m.CodTpo}")));
    }
}
