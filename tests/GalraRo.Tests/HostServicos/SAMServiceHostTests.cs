/*
 * Drives ISAMService.Gravar against rows inserted directly. The rows are a branch, an outgoing
 * invoice with its item lines, two users, and three categories under their parents. Each test
 * sends a ticket contract for that invoice and checks the Boolean result. It then reads back
 * mu_ficha joined to mu_ficha_produtocad by numficha to see which products and quantities were
 * stored. The read-back filters on the test's own client oid, and each test keeps its oids in a
 * range of its own (865xx, 866xx) so rows from other tests sharing the database stay out.
 */
using System;
using System.Collections.Generic;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Integracao.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class SAMServiceHostTests
    {
        private readonly HostFixture _banco;

        public SAMServiceHostTests(HostFixture banco) => _banco = banco;

        // Gravar finds the client's invoice with its branch (NotaFiscalSaidaMap's and FilialOrcamentoMap's formulas), the
        // users and the reason, kind and origin categories, checks each product against the invoice's items ((NOLOCK))
        // and writes the ticket and its products, a product sent without quantity taking the invoice's.
        [Fact]
        public void WritesTheTicketOfAnInvoiceWithItsProducts()
        {
            // The branch code 'Q6' must match the invoice's filial and the contract's
            // CodigoFilial.
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, 'Q6', 'Filial 865')", 86508);
            // numord and oiddocdeorigem take the same value 86502; codclie is the client 86501
            // that the contract sends as OidCliente and that the read-back filters on.
            _banco.Executar("insert into nfsaidacad (numord, oiddocdeorigem, filial, numnota, serie, codclie) values (@p0, @p0, 'Q6', '000865', '1', @p1)", 86502, 86501);
            // Two lines: P865 on order item 1 with quantity 4, and Q865 on order item 2 with
            // quantity 6.
            _banco.Executar("insert into itnfsaicad (numord, item, itempedido, codpro, quant) values (@p0, '001', 1, 'P865', 4), (@p0, '002', 2, 'Q865', 6)", 86502);
            _banco.Executar("insert into usuario (oid) values (@p0), (@p1)", 86503, 86504);
            // rsuper sets each category's parent; the three oids are the ones sent below as
            // OidMotivo, OidTipoOcorrencia and OidGeracaoOcorrencia.
            _banco.Executar("insert into categoria_r (oid, nome, rsuper) values (@p0, 'Avaria', 35816), (@p1, 'Entrega', 35810), (@p2, 'Cliente', 35813)", 86505, 86506, 86507);

            // P865 has no Quantidade, so it should take its invoice line's 4; Q865 sends 1, which
            // is stored in place of the line's 6.
            Assert.Equal("True", HostFixture.Chamar<ISAMService>(s => s.Gravar(new FichaSamContract
            {
                OidCliente = 86501, CodigoFilial = "Q6", NumeroNota = "000865", SerieNota = "1", OidUsuarioCriadoPor = 86503, OidUsuarioResponsavel = 86504,
                OidMotivo = 86505, OidTipoOcorrencia = 86506, OidGeracaoOcorrencia = 86507, Descricao = "Lata amassada", DataOcorrencia = new DateTime(2026, 4, 6),
                ProdutosSam = new List<ProdutoSamContract> { new ProdutoSamContract { CodigoProduto = "P865", ItemPedido = 1 }, new ProdutoSamContract { CodigoProduto = "Q865", ItemPedido = 2, Quantidade = 1 } }
            }).ToString()));
            // string_agg ordered by codpro gives one line per ticket, P865 item 1 quantity 4
            // before Q865 item 2 quantity 1, with quantities printed to five decimals.
            Assert.Equal("Lata amassada Q6 000865-1 86505/86506/86507 86503/86504 P865 1 4.00000, Q865 2 1.00000", _banco.Executar(
                "select f.descricao || ' ' || f.filial || ' ' || f.numnota || '-' || f.serie || ' ' || f.motivo || '/' || f.tipoocorrencia || '/' || f.geracaoocorrencia || ' ' || " +
                "f.criadopor || '/' || f.funcionario_hist || ' ' || string_agg(p.codpro || ' ' || p.itempedido || ' ' || p.quantidade, ', ' order by p.codpro) " +
                "from mu_ficha f join mu_ficha_produtocad p on p.numficha = f.numficha where f.cliente = @p0 group by f.numficha", 86501));
        }

        // A product sent without its order item, on two lines of the invoice: the check finds it on the invoice (one code,
        // not one row a line) and the ticket is written.
        [Fact]
        public void WritesTheTicketOfAProductOnTwoInvoiceLinesSentWithoutItsOrderItem()
        {
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, 'Q9', 'Filial 866')", 86658);
            _banco.Executar("insert into nfsaidacad (numord, oiddocdeorigem, filial, numnota, serie, codclie) values (@p0, @p0, 'Q9', '000866', '1', @p1)", 86652, 86651);
            // The same code P866 sits on both lines, on order items 1 and 2 with quantities 4 and
            // 6.
            _banco.Executar("insert into itnfsaicad (numord, item, itempedido, codpro, quant) values (@p0, '001', 1, 'P866', 4), (@p0, '002', 2, 'P866', 6)", 86652);
            _banco.Executar("insert into usuario (oid) values (@p0), (@p1)", 86653, 86654);
            _banco.Executar("insert into categoria_r (oid, nome, rsuper) values (@p0, 'Avaria', 35816), (@p1, 'Entrega', 35810), (@p2, 'Cliente', 35813)", 86655, 86656, 86657);

            // No ItemPedido is sent, and the sent Quantidade 3 is the one expected back rather
            // than either line's quantity.
            Assert.Equal("True", HostFixture.Chamar<ISAMService>(s => s.Gravar(new FichaSamContract
            {
                OidCliente = 86651, CodigoFilial = "Q9", NumeroNota = "000866", SerieNota = "1", OidUsuarioCriadoPor = 86653, OidUsuarioResponsavel = 86654,
                OidMotivo = 86655, OidTipoOcorrencia = 86656, OidGeracaoOcorrencia = 86657, Descricao = "Lata furada", DataOcorrencia = new DateTime(2026, 4, 7),
                ProdutosSam = new List<ProdutoSamContract> { new ProdutoSamContract { CodigoProduto = "P866", Quantidade = 3 } }
            }).ToString()));
            // A single product row carrying the sent quantity is expected for this client.
            Assert.Equal("P866 3.00000", _banco.Executar(
                "select p.codpro || ' ' || p.quantidade from mu_ficha f join mu_ficha_produtocad p on p.numficha = f.numficha where f.cliente = @p0", 86651));
        }
    }
}
