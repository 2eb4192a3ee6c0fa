/*
 * Builds a quotation on the host through OrcamentoNoHost, whose identifier carries it across
 * separate service calls, then works on its installments through IFinanceiroOrcamentoService and
 * IFormaPagamentoOrcamentoService. One test sets a single installment by hand and checks the
 * remaining value and the cap at the total. The other puts in a payment form with three
 * installments, its plan, carrier and document types, then generates the installments and edits
 * them.
 */
using System;
using System.Linq;
using GalraRo.Financeiro;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The installments of a quotation of the Fenix stand-in, kept as the program hands them in.
    [Collection(nameof(HostCollection))]
    public class FinanceiroOrcamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public FinanceiroOrcamentoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void AnInstallmentLeavesTheRestOfTheTotalAndOneAboveTheTotalGivesTheProgramsOwnMessage()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);
            // Four units give a total of 10; the returned text is discarded, since the call only
            // adds the item.
            OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) => s.AdicionarItens(id, new[]
            {
                new GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento.CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 4 }
            }).ValorTotal.ToString());

            // 10 less the installment of 4 leaves 6 as the remaining value.
            Assert.Equal("4 2027-01-30, 6", OrcamentoNoHost.Chamar<IFinanceiroOrcamentoService>(identificador, (id, s) =>
            {
                var parcela = s.AtualizarParcela(id, new ParcelaContract { Valor = 4, Vencimento = new DateTime(2027, 1, 30) }).ParcelasFormaPagamento[0];
                return $"{parcela.Valor} {parcela.Vencimento:yyyy-MM-dd}, {s.ObterValorRestanteParcela(id)}";
            }));
            // 11 exceeds the total of 10, so the call fails and the expected text is the
            // exception's type and message, not a count.
            Assert.Equal("DomainLayerException: Valor não pode ser maior que o valor do orçamento.", OrcamentoNoHost.Chamar<IFinanceiroOrcamentoService>(identificador, (id, s) =>
                s.AtualizarParcela(id, new ParcelaContract { Valor = 11, Vencimento = new DateTime(2027, 1, 30) }).ParcelasFormaPagamento.Count.ToString()));

            // Saved, the quotation keeps its installment (PREVCLICAD): opened again, it shows it.
            Assert.Equal("4 2027-01-30", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) => string.Join(",",
                s.ObterOrcamento(s.ConsultarOrcamento(OrcamentoNoHost.Salvar(id, s), null).IdentificadorOrcamento).ParcelasFormaPagamento.Select(p => $"{p.Valor} {p.Vencimento:yyyy-MM-dd}"))));
        }

        // GerarParcelas makes the payment form's installments (PARCELA: days, share, kind) summing to the total, split in
        // an import's card installments; the term ones are evened and one dropped; the kinds of installment, carrier
        // accounts and document types listed.
        [Fact]
        public void GerarParcelasMakesTheFormsInstallmentsSummingToTheTotal()
        {
            _banco.Inserir("formadepagar_r", "oid, nome", 29010, "Entrada + 30/60 29");
            // The form's shares are 40, 35 and 25 at days 0, 30 and 60; the first row's kind
            // (1160) differs from the other two (2311), which shows below as kinds 1 and 2.
            _banco.Executar("insert into parcela (oid, rformadepagar, rtipo, rdatabase, rdeslocamento, rtipodedias, dias, percentual, ordem) values " +
                            "(@p0, @p3, 1160, 0, 0, 0, 0, 40, 1), (@p1, @p3, 2311, 0, 0, 0, 30, 35, 2), (@p2, @p3, 2311, 0, 0, 0, 60, 25, 3)", 29011, 29012, 29013, 29010);
            _banco.Executar("insert into categoria_r (oid, nome) values (@p0, 'Boleto 29'), (@p1, 'Dinheiro 29')", 29014, 29015);
            _banco.Executar("insert into tipodedocumento (oid, rfontedovalor, rtratamento, vistaprazo) values (@p0, 0, 0, 'PRAZO'), (@p1, 0, 0, 'VISTA')", 29014, 29015);
            // Only 29014 is tied to the form by this plan, which is why ListarTiposDocumento lists
            // it alone.
            _banco.Inserir("planodepagamento", "oid, rformadepagar, rtipodedocumento", 29016, 29010, 29014);
            _banco.Inserir("item", "oid, nome", 29017, "Banco 29");
            // The carrier shares its oid with the item, whose name is listed with it as "29017
            // Banco 29".
            _banco.Inserir("portador", "oid", 29017);
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("10", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
            {
                var total = s.AdicionarItens(id, new[] { new GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento.CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 4 } }).ValorTotal;
                // The last argument, 2, matches the two card installments that each installment
                // shows below.
                s.AtualizarFormaPagamentoOrcamento(id, 29010, 29014, false, 2);
                s.GerarParcelas(id);
                return total.ToString();
            }));
            // Each split in the 2 card installments an import gives.
            Assert.Equal("4 1 +0 2x2, 3.5 2 +30 2x1.75, 2.5 2 +60 2x1.25", OrcamentoNoHost.Chamar<IFormaPagamentoOrcamentoService>(identificador, (id, f) =>
                string.Join(", ", f.ObterParcelas(id).Select(p => $"{p.Valor} {(int)p.Tipo} +{(p.Vencimento.Value - DateTime.Today).TotalDays} {p.QuantidadeParcelasCartao}x{p.ValorParcelasCartao}"))));
            Assert.Equal("29014", OrcamentoNoHost.Chamar<IFormaPagamentoOrcamentoService>(identificador, (id, f) =>
                string.Join(",", f.ListarTiposDocumento(id, 29010).Select(t => t.Codigo))));
            Assert.Equal("3,3; 3,3,4; 0 1 2; 29017 Banco 29; 29015", OrcamentoNoHost.Chamar<IFinanceiroOrcamentoService>(identificador, (id, s) =>
            {
                // Evening the term installments 3.5 and 2.5 gives 3 and 3; Skip(1) leaves out the
                // first, cash installment of 4.
                var iguais = s.IgualarParcelasPrazo(id).ParcelasFormaPagamento;
                // Dropping that installment of 4 leaves 3,3, with 4 of the total unassigned as the
                // trailing value.
                var restantes = s.ExcluirParcelas(id, iguais.Take(1).ToList()).ParcelasFormaPagamento;
                // Only the VISTA document type 29015 is expected for editing cash installments;
                // the /1000 filter keeps out other tests' rows in the shared database.
                return string.Join(",", iguais.Skip(1).Select(p => p.Valor)) + "; " + string.Join(",", restantes.Select(p => p.Valor).Concat(new[] { s.ObterValorRestanteParcela(id) })) + "; " +
                       string.Join(" ", s.ListarTiposParcelas(id).Select(t => t.Codigo)) + "; " + string.Join(",", s.ListarContasPortadoras(id).Select(c => $"{c.Codigo} {c.Nome}")) + "; " +
                       string.Join(",", s.ListarTiposDocumentoParaEdicao(id, TipoParcela.Vista).Where(t => t.Codigo / 1000 == 29).Select(t => t.Codigo));
            }));
        }
    }
}
