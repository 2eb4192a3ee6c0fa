/*
 * Checks the lot service as seen through a user's credential. ListarLotesProduto lists one
 * product's lots in the branches the user may use, with left, reserved and available quantities
 * and page totals, and ListarLotesReservados lists the order-item reservations on those lots. Each
 * test first ties a user to a branch and company with UsuarioNaFilial, then seeds branches, lots,
 * exits and reservations. It then calls the service as that user through ClienteUsuario.Chamar and
 * compares a string built from the page.
 */
using System;
using System.Linq;
using GalraRo.Produto.Contratos.Lote;
using GalraRo.Produto.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The lots of the branches the logged user may use (UTILIZACAO), as the credential's OidUsuario names the user.
    [Collection(nameof(HostCollection))]
    public class LoteServiceHostTests
    {
        private readonly HostFixture _banco;

        public LoteServiceHostTests(HostFixture banco) => _banco = banco;

        // With CONTROLE_VALIDADE_PRODUTOS on and a product whose validity a branch controls, the lots soonest to expire
        // come first; each with what has left it (SAIDALOTE) and what is reserved (RESERVALOTE).
        [Fact]
        public void ListarLotesProdutoListsTheLotsOfTheUsersBranchesSoonestExpiringFirst()
        {
            // User 83801 works at branch F838 of company 83800, the company inserted on the next
            // line.
            _banco.UsuarioNaFilial(83801, 83802, "F838", 83800);
            _banco.Executar("insert into empresacad (oid, codigo, nome) values (@p0, '838', 'Empresa 838')", 83800);
            // G838 is a second branch of the same company. With no UTILIZACAO row giving the user
            // that branch, its lot L3 stays out of the list even though it expires soonest.
            _banco.Executar("insert into filialcad (oid, filial, nome, oidempresa) values (@p0, 'G838', 'Filial G838', @p1)", 83803, 83800);
            _banco.Parametro(83810, "CONTROLE_VALIDADE_PRODUTOS", "S");
            // The product is validity-controlled only at F838.
            _banco.Executar("insert into itemfilest (codpro, filial, id, controlevalidade, qtultrec, qtmincompr) values ('83805', 'F838', 83806, 1, 0, 0)");
            const string lote = "insert into lote (filial, codpro, loteinterno, id, lote, validade, situacao) values (@p0, '83805', @p1, @p2, @p3, @p4, '0')";
            _banco.Executar(lote, "F838", "0001", 83811, "L1", DateTime.Today.AddDays(60));
            _banco.Executar(lote, "F838", "0002", 83812, "L2", DateTime.Today.AddDays(30));
            _banco.Executar(lote, "G838", "0003", 83813, "L3", DateTime.Today.AddDays(10));
            // 10 units of L1 and 4 of L2 have left, and both rows are marked updated.
            _banco.Executar("insert into saidalote (quant, atualizado, loteinterno, codpro, filial) values (10, 1, '0001', '83805', 'F838'), (4, 1, '0002', '83805', 'F838')");
            // 3 units of L1 are reserved and none of L2.
            _banco.Executar("insert into reservalote (filial, codpro, loteinterno, quant) values ('F838', '83805', '0001', 3)");

            // Traced: L2, which expires in 30 days, comes before L1 at 60 days. Available is left
            // minus reserved, 4 - 0 = 4 and 10 - 3 = 7, and the totals are 10 + 4 = 14 left and 3
            // reserved.
            Assert.Equal("F838 L2 4 0 4, F838 L1 10 3 7 | 14 3", ClienteUsuario.Chamar<ILoteService>(83801, s =>
            {
                var lotes = s.ListarLotesProduto(new FiltrosListarLotesProdutoConsultaContract { CodigoProduto = "83805", NumeroPagina = 1, TamanhoPagina = 10 });
                return string.Join(", ", lotes.Lotes.Entities.Select(l => $"{l.CodigoFilial} {l.Lote} {l.QuantidadeSaidaLote} {l.QuantidadeReservaLote} {l.QuantidadeDisponivelVenda}")) +
                       $" | {lotes.Totais.QuantidadeSaidaLote} {lotes.Totais.QuantidadeReservaLote}";
            }));
        }

        // A user who works in two branches of its company (UTILIZACAO, unit 10449) and may also use a branch of another
        // company: the lots of its company's two branches, not those of the other company's branch.
        [Fact]
        public void ListarLotesProdutoListsTheLotsOfTheBranchesOfTheUsersCompanyOnly()
        {
            // User 83841 works at branch F884 of company 83840.
            _banco.UsuarioNaFilial(83841, 83842, "F884", 83840);
            _banco.Executar("insert into empresacad (oid, codigo, nome) values (@p0, '884', 'Empresa 884')", 83840);
            // G884 belongs to the user's company 83840 and H884 to company 83849, which has no
            // EMPRESACAD row.
            _banco.Executar("insert into filialcad (oid, filial, nome, oidempresa) values (@p0, 'G884', 'Filial G884', @p1), (@p2, 'H884', 'Filial H884', @p3)", 83843, 83840, 83845, 83849);
            // The UTILIZACAO rows of user 83841 give G884 with unit 10449 and H884 with unit 0.
            _banco.Executar("insert into utilizacao (oid, runidade, rutilizado, ritem) values (@p0, 10449, @p1, @p2), (@p3, 0, @p4, @p2)", 83844, 83843, 83841, 83846, 83845);
            _banco.Parametro(83850, "CONTROLE_VALIDADE_PRODUTOS", "S");
            _banco.Executar("insert into itemfilest (codpro, filial, id, controlevalidade, qtultrec, qtmincompr) values ('83855', 'F884', 83856, 1, 0, 0)");
            const string lote = "insert into lote (filial, codpro, loteinterno, id, lote, validade, situacao) values (@p0, '83855', @p1, @p2, @p3, @p4, '0')";
            _banco.Executar(lote, "F884", "0001", 83851, "L1", DateTime.Today.AddDays(30));
            _banco.Executar(lote, "G884", "0002", 83852, "L2", DateTime.Today.AddDays(20));
            // L3 at H884 expires soonest, but its branch belongs to the other company, so it must
            // not appear.
            _banco.Executar(lote, "H884", "0003", 83853, "L3", DateTime.Today.AddDays(10));

            // The result is sorted as text, so this test checks which branches appear and not the
            // order the service gives.
            Assert.Equal("F884 L1, G884 L2", ClienteUsuario.Chamar<ILoteService>(83841, s =>
                string.Join(", ", s.ListarLotesProduto(new FiltrosListarLotesProdutoConsultaContract { CodigoProduto = "83855", NumeroPagina = 1, TamanhoPagina = 10 })
                    .Lotes.Entities.Select(l => $"{l.CodigoFilial} {l.Lote}").OrderBy(l => l))));
        }

        // The reservations (RESERVALOTE) of the not yet invoiced order items of lots that have left the user's branches,
        // with the order, its seller and the boxes (what left over the branch's minimum sale quantity).
        [Fact]
        public void ListarLotesReservadosListsTheOrderItemsReservationsOfTheUsersLots()
        {
            // User 83821 works at branch F882.
            _banco.UsuarioNaFilial(83821, 83822, "F882", 83820);
            // Lot L5 of product 83825 at F882 has no validity date.
            _banco.Executar("insert into lote (filial, codpro, loteinterno, id, lote, situacao) values ('F882', '83825', '0001', @p0, 'L5', '0')", 83824);
            // 12 units of L5 have left the branch, and this becomes the listed quantity.
            _banco.Executar("insert into saidalote (quant, atualizado, loteinterno, codpro, filial) values (12, 1, '0001', '83825', 'F882')");
            // The reservation of 4 is tied to order item 83826 through RITEM.
            _banco.Executar("insert into reservalote (filial, codpro, loteinterno, ritem, quant) values ('F882', '83825', '0001', @p0, 4)", 83826);
            _banco.Executar("insert into produtocad (codpro, descr, qtultcomp, icmultcomp) values ('83825', 'Piso 882', 0, 0)");
            // VENDAMINIMA 4 is the divisor for the boxes, and it is inserted as a double.
            _banco.Inserir("itemfilest", "codpro, filial, id, vendaminima", "83825", "F882", 83828, 4d);
            // Order item 83826 belongs to order 83827, and SITFAT '0' keeps it among the items
            // still listed.
            _banco.Inserir("itemclicad", "item, numped, codpro, filial, sitfat", 83826, 83827, "83825", "F882", "0");
            // The order names seller V882, whose name is taken from the VENDEDOCAD row below;
            // PEDICLICOMPLEMENTO also gets a row for the order.
            _banco.Inserir("pediclicad", "numped, codvend, sitven", 83827, "V882", "1");
            _banco.Inserir("pediclicomplemento", "numped", 83827);
            _banco.Inserir("vendedocad", "codvend, nome", "V882", "Vendedor 882");

            // Traced: order 83827, branch F882, lot L5, 12 left, 4 reserved, the seller's name and
            // 12 / 4 = 3 boxes, with one lot on the page and one in all.
            Assert.Equal("83827 F882 L5 12 4 Vendedor 882 3 | 1 1", ClienteUsuario.Chamar<ILoteService>(83821, s =>
            {
                var lotes = s.ListarLotesReservados(new FiltrosListarLotesProdutoConsultaContract { CodigoProduto = "83825", NumeroPagina = 1, TamanhoPagina = 10 });
                return string.Join(", ", lotes.Lotes.Entities.Select(l => $"{l.Pedido} {l.Filial} {l.Lote} {(double)l.Quantidade} {l.Reservado} {l.Vendedor} {l.Caixas}")) +
                       $" | {lotes.QuantidadeLotesPagina} {lotes.Totais.QuantidadeLotes}";
            }));
        }
    }
}
