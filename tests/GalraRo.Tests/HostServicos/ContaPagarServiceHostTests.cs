/*
 * Calls IContaPagarService in the test host through HostFixture.Chamar after seeding rows with raw
 * SQL. Each test compares a string rendered from the result, or the exception's type and message,
 * with the expected text. Each test keeps to its own oid range around 5300, deriving related keys
 * as offsets of @p0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Financeiro.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    /// <summary>
    /// Joins the classes that share HostFixture; xUnit runs the classes of one collection one after
    /// another, not in parallel.
    /// </summary>
    [Collection(nameof(HostCollection))]
    public class ContaPagarServiceHostTests
    {
        private readonly HostFixture _banco;

        public ContaPagarServiceHostTests(HostFixture banco) => _banco = banco;

        // The buyer's invoices for Antecipa: supplier 5312, marked for it (ADITIVO 39982 "S", as the parameter
        // UTILIZA_INTEGRACAO_ANTECIPA is not "S"), billed branch 5311 of buyer 5310 by document 5313 (CID 142), whose
        // open payable 5314 (situation 2347, confirmed, in no bordereau) changed in the period: the document with its
        // payable as installment 1.
        [Fact]
        public void ListarInvoicesAntecipaListsTheSupplierDocumentsOfTheBuyerWithTheirOpenPayables()
        {
            // With @p0 = 5315, the category, its descendance and an additional datum get oids
            // 5315, 5316 and 5317. The datum carries no value, so the parameter reads as not "S".
            _banco.Executar("insert into categoria_r (oid, nome, nomeinterno, rsuper) values (@p0, 'Utiliza integração com Antecipa?', 'UTILIZA_INTEGRACAO_ANTECIPA', @p0 + 1); " +
                            "insert into descendencia (oid, rsuper, rsub) values (@p0 + 1, 2020, @p0 + 1); insert into dadoadicional (oid, rtipo) values (@p0 + 2, @p0)", 5315);
            // on conflict do nothing lets these shared rows already exist. Their names come back
            // as the payable's Situacao and TipoDocumento.
            _banco.Executar("insert into categoria_r (oid, nome) values (2347, 'Em aberto') on conflict do nothing; insert into item (oid, nome) values (2472, 'Cobrança') on conflict do nothing");
            // From @p0 = 5310: buyer 5310 and supplier 5312 as people, the buyer's classification
            // 2122 and company row, branch 5311 under it, and the supplier's additive 39982 set to
            // "S".
            _banco.Executar("insert into pessoa (oid, identificador, razaosocial) values (@p0, '11.222.333/0001-81', 'Empresa 5310'), (@p0 + 2, '44.555.666/0001-99', 'Fornecedor 5312'); " +
                            "insert into classificacao (oid, ritem, rcategoria) values (@p0, @p0, 2122); insert into empresa_r (oid, identificador) values (@p0, '11.222.333/0001-81'); " +
                            "insert into filial_r (oid, rescopo) values (@p0 + 1, @p0); insert into aditivo (oid, ritem, rdefinicao, svalor) values (@p0 + 2, @p0 + 2, 39982, 'S')", 5310);
            // From @p0 = 5310: document 5313 (NF 5313) and payable 5314 ('5314/1', changed on 20
            // Jan) both go from supplier 5312 to branch 5311 for 300. The payable points at
            // document 5313 and falls due on 10 Feb.
            _banco.Executar("insert into item (oid, codigo, cid, criadoem, atualizadoem) values (@p0 + 3, 'NF 5313', 142, @p1, @p1), (@p0 + 4, '5314/1', 0, @p1, @p2); " +
                            "insert into item_r (oid, codigo, criadoem, atualizadoem) values (@p0 + 4, '5314/1', @p1, @p2); " +
                            "insert into docdeorigem (oid, rsituacao, rtipo, remitente, rdestinatario, valornamoeda1) values (@p0 + 3, null, null, @p0 + 2, @p0 + 1, 300), (@p0 + 4, 2347, 2472, @p0 + 2, @p0 + 1, 300); " +
                            "insert into contaapagar (oid, rdocdeorigem, situacaoprevisao, rgrupodebordero, vencimento, creditoacumulado) values (@p0 + 4, @p0 + 3, 3, 0, @p3, 0)",
                            5310, new DateTime(2026, 1, 5), new DateTime(2026, 1, 20), new DateTime(2026, 2, 10));

            // Documents are joined with ";" and payables with ",", so one document with one
            // payable is expected. The CNPJs come back as bare digits, the value as 300 and the
            // due date as 10/02/2026.
            Assert.Equal("5313 NF 5313 11222333000181 44555666000199 300: 5314 1 5314/1 10/02/2026 300 Cobrança Em aberto", HostFixture.Chamar<IContaPagarService>(s =>
                string.Join(";", s.ListarInvoicesAntecipa(5310, new DateTime(2026, 1, 1), new DateTime(2026, 1, 31)).Select(d => $"{d.Oid} {d.CodigoItem} {d.BuyerDocument} {d.SupplierDocument} {d.Valor:0}: " +
                    string.Join(",", d.Pagamentos.Select(p => $"{p.Oid} {p.NumeroParcela} {p.CodigoItem} {p.DataVencimento:dd/MM/yyyy} {p.ValorLiquido:0} {p.TipoDocumento} {p.Situacao}"))))));
        }

        // The checks on the buyer (Empresa 2122) and the supplier (Fornecedor 2125) read the people's classifications.
        [Fact]
        public void ChecksTheBuyerAndTheSupplierOfTheInvoiceListing()
        {
            _banco.Executar("insert into pessoa (oid, razaosocial) values (@p0, 'Empresa 5301')", 5301);
            // Classification 2122 makes person 5301 a buyer, so the second call gets past the
            // buyer check to the unknown supplier 5303.
            _banco.Executar("insert into classificacao (oid, ritem, rcategoria) values (@p0, @p1, 2122)", 5301, 5301);

            // Count is never reached: the call throws, and the client returns the exception's type
            // and message instead.
            Assert.Equal("DomainLayerException: Não existe Comprador (Empresa) com ID 5302.", HostFixture.Chamar<IContaPagarService>(s =>
                s.ListarInvoicesAntecipa(5302, new DateTime(2026, 1, 1), new DateTime(2026, 1, 31)).Count.ToString()));
            Assert.Equal("DomainLayerException: Não existe Fornecedor com ID 5303.", HostFixture.Chamar<IContaPagarService>(s =>
                s.ListarInvoicesAntecipa(5301, new DateTime(2026, 1, 1), new DateTime(2026, 1, 31), "", 5303).Count.ToString()));
        }

        // The reversal of an advance payment is an operation of the contract: an entry whose payable id is no number comes
        // back unreversed, with the message that says so.
        [Fact]
        public void EstornarAntecipacaoPagamentoIntegracaoAntecipaAnswersAnEntryWhosePayableIdIsNoNumber()
        {
            // One entry yields one pair of Sucesso and its joined message texts, so the expected
            // text has no ";".
            Assert.Equal("False O ID do Documento Pagar [X53] não é um número válido.", HostFixture.Chamar<IContaPagarService>(s =>
                string.Join(";", s.EstornarAntecipacaoPagamentoIntegracaoAntecipa(new RevertAntecipationPaymentOrderCapaContract
                {
                    Pagamentos = new List<RevertAntecipationPaymentOrderListaContract>
                    {
                        new RevertAntecipationPaymentOrderListaContract { OidContaPagar = "X53", OidEmpresa = "5310", OidFornecedor = "5312" }
                    }
                }).Pagamentos.Select(p => p.Sucesso + " " + string.Join(",", p.Mensagem.Select(m => m.Descricao))))));
        }
    }
}
