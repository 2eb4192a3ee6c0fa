using System;
using System.Linq;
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
            OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) => s.AdicionarItens(id, new[]
            {
                new GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento.CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 4 }
            }).ValorTotal.ToString());

            Assert.Equal("4 2027-01-30, 6", OrcamentoNoHost.Chamar<IFinanceiroOrcamentoService>(identificador, (id, s) =>
            {
                var parcela = s.AtualizarParcela(id, new ParcelaContract { Valor = 4, Vencimento = new DateTime(2027, 1, 30) }).ParcelasFormaPagamento[0];
                return $"{parcela.Valor} {parcela.Vencimento:yyyy-MM-dd}, {s.ObterValorRestanteParcela(id)}";
            }));
            Assert.Equal("DomainLayerException: Valor não pode ser maior que o valor do orçamento.", OrcamentoNoHost.Chamar<IFinanceiroOrcamentoService>(identificador, (id, s) =>
                s.AtualizarParcela(id, new ParcelaContract { Valor = 11, Vencimento = new DateTime(2027, 1, 30) }).ParcelasFormaPagamento.Count.ToString()));

            // Saved, the quotation keeps its installment (PREVCLICAD): opened again, it shows it.
            Assert.Equal("4 2027-01-30", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) => string.Join(",",
                s.ObterOrcamento(s.ConsultarOrcamento(OrcamentoNoHost.Salvar(id, s), null).IdentificadorOrcamento).ParcelasFormaPagamento.Select(p => $"{p.Valor} {p.Vencimento:yyyy-MM-dd}"))));
        }
    }
}
