/*
 * Checks the outgoing-invoice service against seeded NFSAIDACAD headers, complements and item
 * rows. It covers an order's notes, the routed notes authorised by SEFAZ, a customer's last
 * purchases, and stock updates to a depot and to a branch. Each test inserts rows under its own
 * numbers, calls the service through HostFixture.Chamar and compares a string from the result or
 * re-reads the changed rows. Service failures come back as the exception's type and message, and
 * several asserts compare that text directly.
 */
using System;
using System.Linq;
using GalraRo.Fiscal.Servicos;
using GalraRo.Integracao.Contratos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class NotaFiscalSaidaServiceHostTests
    {
        private readonly HostFixture _banco;

        public NotaFiscalSaidaServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListsTheOutgoingNotesOfAnOrderAndRejectsAnUnknownNote()
        {
            // Two notes of order 5501: NUMORD 5501 worth 150.5 and NUMORD 5502 worth 20.
            // OIDDOCDEORIGEM equals each NUMORD.
            _banco.Executar("insert into nfsaidacad (numord, oiddocdeorigem, numped, numnota, serie, dtemis, valcontab) values (@p0, @p0, 5501, '005501', '1', @p2, 150.5), (@p1, @p1, 5501, '005502', '1', @p2, 20)",
                5501, 5502, new DateTime(2026, 3, 2));

            // Codigo carries the NUMORD, and the notes are sorted by it. Each number is joined to
            // its series, and the value is printed with the invariant culture so the decimal point
            // does not depend on the machine.
            Assert.Equal("5501 005501-1 150.5,5502 005502-1 20", HostFixture.Chamar<INotaFiscalSaidaService>(s =>
                string.Join(",", s.ListarNotasFiscaisPedido(5501).OrderBy(n => n.Codigo).Select(n => n.Codigo + " " + n.Numero + "-" + n.Serie + " " + n.ValorTotal.ToString(System.Globalization.CultureInfo.InvariantCulture)))));
            // No note has number 5599, so AtualizarEstoqueDeposito throws this error.
            Assert.Equal("ServiceLayerException: Nota Fiscal não encontrada.", HostFixture.Chamar<INotaFiscalSaidaService>(s => s.AtualizarEstoqueDeposito(5599).ToString()));
        }

        [Fact]
        public void ListsARoutedAuthorisedNoteOfAKind9WithoutSpecialRegime()
        {
            // Two authorised, routed notes of kind 901 on order 35001, one item each; only 35002 is under a special regime.
            foreach (var (nota, regime) in new[] { (35001, 0), (35002, 1) })
            {
                // Each note has model 55, operation kind 901, is updated (ATUALIZ) and issued
                // (FLAGEMIT 1), and is not cancelled. Both belong to order 35001.
                _banco.Inserir("nfsaidacad", "numord, numnota, serie, modelonf, numped, atualiz, flagemit, tpo, dtemis, dtcancel", nota, "0" + nota, "1", "55", 35001, true, 1, "901", new DateTime(2026, 3, 2), DBNull.Value);
                // SITUACAONFE is '100' for both notes, and REGIMEESPECIAL comes from the pair.
                _banco.Inserir("complementonfsaida", "numord, situacaonfe, regimeespecial", nota, "100", regime);
                _banco.Inserir("itnfsaicad", "numord, item, id, itempedido, codpro, quant", nota, "001", nota, nota, "P" + nota, 2m);
                // ITEMFATURADO sets the routing flag and list 3500, which comes back as
                // NumeroCarga.
                _banco.Inserir("itemfaturado", "id, pedido, item, roteirizador, cargaroteirizador, numerolista", nota, 35001, nota, 1, 7, 3500);
                // Remessa 12 comes from ITEMCLICOMPLEMENTO.
                _banco.Inserir("itemclicomplemento", "ritem, numped, remessa", nota, 35001, 12);
            }

            // Only note 35001 is listed, so RowsCount is 1. Its one item shows product P35001 with
            // the quantity 2 printed as 2.00000.
            Assert.Equal("1: 035001-1 55 order 35001 load 3500 shipment 12 100 P35001x2.00000", HostFixture.Chamar<INotaFiscalSaidaService>(s =>
            {
                var pagina = s.ObterNotasRoteirizadasAutorizadasPelaSefaz(new GalraRo.Fiscal.Contratos.NotaFiscal.Saida.FiltrosNotaFiscalSaidaIntegracaoRoteirizacaoContract { NumeroPagina = 1, TamanhoPagina = 10, NumeroPedido = 35001 });
                return pagina.RowsCount + ": " + string.Join(",", pagina.Entities.Select(n => $"{n.NumeroNotaFiscal}-{n.SerieNotaFiscal} {n.ModeloNotaFiscal} order {n.NumeroPedido} load {n.NumeroCarga} shipment {n.Remessa} {n.SituacaoNFe} " +
                    string.Join(",", n.Itens.Select(i => i.CodigoProduto + "x" + i.Quantidade.ToString(System.Globalization.CultureInfo.InvariantCulture)))));
            }));
        }

        // A customer's last purchase of each product (UltimasComprasProduto): the item of its newest updated, issued note,
        // with the branch's stock less its reservations.
        [Fact]
        public void UltimasComprasProdutoGivesTheNewestNotesItemWithTheBranchsFreeStock()
        {
            // Two notes of customer 36300 for P363 at branch F363: the first at price 10, and the
            // second issued four days later at price 12, which should be the one reported.
            foreach (var (nota, emissao, preco) in new[] { (36301, new DateTime(2026, 3, 1), 10m), (36302, new DateTime(2026, 3, 5), 12m) })
            {
                _banco.Inserir("nfsaidacad", "numord, codclie, atualiz, flagemit, dtcancel", nota, 36300, true, 1, DBNull.Value);
                _banco.Inserir("itnfsaicad", "numord, item, id, codpro, numnota, serie, filial, dtemis, quant, preco", nota, "001", nota, "P363", "0" + nota, "1", "F363", emissao, 2m, preco);
            }
            // The branch holds 10 units of P363, with 2.5 of them reserved.
            _banco.Inserir("itemfilest", "id, codpro, filial, quant, qtdereserv", 36300, "P363", "F363", 10m, 2.5m);

            // Traced: the newest note 036302-1 gives 2 units at 12, and the free stock is 10 - 2.5
            // = 7.5.
            Assert.Equal("P363 036302-1 2026-03-05 2 x 12 7.5", HostFixture.Chamar<INotaFiscalSaidaService>(s => string.Join(",", s.UltimasComprasProduto(
                new GalraRo.Fiscal.Contratos.FiltrosUltimaCompraContract { CodigosProdutos = new[] { "P363" }, CodigoCliente = 36300, CodigoFilial = "F363" })
                .Select(u => FormattableString.Invariant($"{u.CodigoProduto} {u.Numero}-{u.Serie} {u.DataEmissao:yyyy-MM-dd} {u.Quantidade:0.##} x {u.Preco:0.##} {u.QuantidadeEstoque:0.##}")))));
        }

        // AtualizarEstoqueDeposito: a note whose FILTRANSF names a depot (Q388, no branch of that code) adds its pending item
        // to the depot's stock at the item's branch, in a new ITEMDEPEST row, and marks the item updated (ATUAITEM set from
        // a number); called again it finds nothing pending, and a note whose FILTRANSF is a branch moves no depot stock.
        [Fact]
        public void AtualizarEstoqueDepositoAddsAPendingItemToTheDepotOnce()
        {
            // Depot type Q is inserted with ATUALRES 'N'.
            _banco.Inserir("tipodepcad", "codtipo, atualres", "Q", "N");
            _banco.Inserir("filialcad", "oid, filial, nome", 38801, "F388", "Filial 388");
            _banco.Inserir("produtocad", "codpro, descr", "P388", "Tinta 388");
            foreach (var (nota, destino) in new[] { (38810, "Q388"), (38811, "F388") })
            {
                // Both notes leave F388 with EST '1' and are not cancelled: 38810 goes to Q388 and
                // 38811 to F388.
                _banco.Inserir("nfsaidacad", "numord, filial, filtransf, est, dtcancel", nota, "F388", destino, "1", DBNull.Value);
                // Each note has one item of 4 units with FACONV 1, and the depot row is expected
                // to hold 4.
                _banco.Inserir("itnfsaicad", "numord, item, id, codpro, filial, quant, faconv", nota, "001", nota, "P388", "F388", 4m, 1d);
            }

            Assert.Equal("True", HostFixture.Chamar<INotaFiscalSaidaService>(s => s.AtualizarEstoqueDeposito(38810).ToString()));
            // Reads the new depot row's quantity and the item's ATUAITEM back together, and
            // expects '4 True'.
            Assert.Equal("4 True", $"{_banco.Executar("select quant from itemdepest where codpro = 'P388' and filial = 'F388' and deposito = 'Q388'")} " +
                                   $"{_banco.Executar("select atuaitem from itnfsaicad where numord = 38810")}");
            // A second call on 38810 fails because its only item is now updated.
            Assert.Equal("ServiceLayerException: Nota Fiscal não possui mais itens pendentes de atualizar estoque.",
                HostFixture.Chamar<INotaFiscalSaidaService>(s => s.AtualizarEstoqueDeposito(38810).ToString()));
            // 38811 goes to F388, which is a branch, so no depot stock moves.
            Assert.Equal("ServiceLayerException: Nota Fiscal não movimenta estoque para um depósito.",
                HostFixture.Chamar<INotaFiscalSaidaService>(s => s.AtualizarEstoqueDeposito(38811).ToString()));
        }

        // AtualizarEstoque of a confirmed note whose kind of operation takes stock off (integrations 16099 and 15884 'S'):
        // the product has no stock row at the item's branch, so EstoqueProdutoFilialRepository.AtualizarEstoque inserts one
        // (its ID and quantities the database's) and takes the note's quantity off it.
        [Fact]
        public void AtualizarEstoqueMakesTheStockRowOfAProductWithoutOneAtTheBranchAndTakesTheQuantityOff()
        {
            // Branch F389 and product P389 exist, but no ITEMFILEST row links them.
            _banco.Inserir("filialcad", "oid, filial, nome", 38821, "F389", "Filial 389");
            _banco.Inserir("produtocad", "codpro, descr", "P389", "Tinta 389");
            // Operation kind 5389 has mask 5.389, the value the note's TPO holds. DESCENDENCIATPO
            // links the kind to itself at level 0.
            _banco.Inserir("tpo_r", "oid, codigo, nome, hierarquiamascara, hierarquianumero", 38822, "5389", "Venda 389", "5.389", "5.389");
            _banco.Inserir("descendenciatpo", "rsuper, rsub, nivel", 38822, 38822, 0);
            // One TPOINTERFERENCIA row per integration, each with the value 'S' on this kind.
            foreach (var (oid, integracao) in new[] { (38823, 16099), (38824, 15884) })
                _banco.Inserir("tpointerferencia", "oid, rtpo, rtpointegracao, valor", oid, 38822, integracao, "S");
            // This is the order item that the note item's ITEMPEDIDO points to, and it has RESERVA
            // 'N'.
            _banco.Inserir("itemclicad", "item, numped, codpro, filial, reserva", 38825, 38826, "P389", "F389", "N");
            // Note 38827 is updated, has EST '1', is not cancelled and carries TPO 5.389.
            _banco.Inserir("nfsaidacad", "numord, numnota, serie, filial, tpo, atualiz, est, dtcancel", 38827, "038827", "1", "F389", "5.389", true, "1", DBNull.Value);
            _banco.Inserir("itnfsaicad", "numord, item, id, itempedido, codpro, filial, quant, faconv", 38827, "001", 38827, 38825, "P389", "F389", 3m, 1d);

            // AtualizarEstoque finds the note by its NumeroOrdem.
            Assert.Equal("True", HostFixture.Chamar<INotaFiscalSaidaService>(s => s.AtualizarEstoque(new BaixaSaldoContract { NumeroOrdem = 38827 }).ToString()));
            // The new row starts at 0 and loses the note's 3, so QUANT is -3 and the reserved and
            // in-transit quantities stay at 0.
            Assert.Equal("-3 0 0", _banco.Executar("select quant || ' ' || qtdereserv || ' ' || qtdetransito from itemfilest where codpro = 'P389' and filial = 'F389'"));
        }
    }
}
