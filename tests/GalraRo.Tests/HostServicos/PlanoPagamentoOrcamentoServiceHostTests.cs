/*
 * Takes a quotation's payment plan through IPlanoPagamentoOrcamentoService. First the plan is
 * chosen, then its installment option, grace period and entry document, and only after that are
 * installments generated. They are then read back through IFinanceiroOrcamentoService and finally
 * removed. The plan, option and grace rows are inserted before the quotation starts, and items are
 * added first, since the installments split the quotation's total.
 */
using System;
using System.Linq;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.FormaPagamento;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The payment plans of a quotation of the Fenix stand-in: those of PLANODEPAGAMENTO with their installment options
    // (PARCELAPLANO), and the one the quotation keeps.
    [Collection(nameof(HostCollection))]
    public class PlanoPagamentoOrcamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public PlanoPagamentoOrcamentoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void DefinirPlanoPagamentoKeepsThePlanWithItsInstallmentOptions()
        {
            _banco.Inserir("item", "oid, nome", 1630, "Plano 16");
            _banco.Inserir("planodepagamento", "oid", 1630);
            _banco.Inserir("parcelaplano", "oid, rplanodepagamento, nome", 100016, 1630, "3x 16");
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // Before DefinirPlanoPagamento the quotation has no plan. The list is filtered to 1630
            // because the shared database may hold other plans.
            Assert.Equal("False, 1630 Plano 16", OrcamentoNoHost.Chamar<IPlanoPagamentoOrcamentoService>(identificador, (id, s) =>
                s.ExistePlanoPagamento(id) + ", " + string.Join(",", s.ListarPlanosPagamento(id).Where(p => p.Codigo == "1630").Select(p => p.Codigo + " " + p.Nome))));
            Assert.Equal("True, 1630: 100016", OrcamentoNoHost.Chamar<IPlanoPagamentoOrcamentoService>(identificador, (id, s) =>
            {
                // Once chosen, the plan is kept along with its one option, 100016.
                s.DefinirPlanoPagamento(id, 1630);
                var plano = s.ObterPlanoPagamento(id);
                return s.ExistePlanoPagamento(id) + ", " + plano.CodigoPlanoPagamento + ": " + string.Join(",", plano.ParcelasPlanoPagamento.Select(p => p.Codigo));
            }));
        }

        // A plan with an option of 2 installments and a grace period of 45 days: with a down payment of 2.00 its
        // installments sum to the total (10.00), the plan's document type and the down payment's kinds listed; taken off.
        [Fact]
        public void GerarParcelasPlanoPagamentoMakesThePlansInstallmentsAfterTheGracePeriod()
        {
            _banco.Inserir("item", "oid, nome", 29030, "Plano 29");
            _banco.Executar("insert into categoria_r (oid, nome) values (@p0, 'Crediario 29'), (@p1, 'Pix 29')", 29031, 29033);
            _banco.Executar("insert into tipodedocumento (oid, rfontedovalor, rtratamento) values (@p0, 0, 0), (@p1, 0, 0)", 29031, 29033);
            _banco.Inserir("planodepagamento", "oid, rformadepagar, rtipodedocumento", 29030, OrcamentoNoHost.FormaPagamento, 29031);
            // Option 129030 splits the amount into 2 installments, and its grace period 29032
            // below is 45 days.
            _banco.Executar("insert into parcelaplano (oid, rplanodepagamento, nome, quantparcelas) values (@p0, @p1, '2x 29', 2)", 129030, 29030);
            _banco.Inserir("carenciaparcela", "oid, rparcelaplano, dias", 29032, 129030, 45);
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            // 4 × 2.5 = 10, the total the down payment and installments must cover.
            Assert.Equal("10", OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, o) =>
                o.AdicionarItens(id, new[] { new CriarItemOrcamentoContract { Codigo = OrcamentoNoHost.Parafuso, Quantidade = 4 } }).ValorTotal.ToString()));
            // Expected: the option's grace periods, then only 29033 among the entry kinds 29031
            // and 29033, then the entry document 29031 with its category name, then the option
            // kept on the plan.
            Assert.Equal("29032 45; 29033; 29031 Crediario 29; 129030", OrcamentoNoHost.Chamar<IPlanoPagamentoOrcamentoService>(identificador, (id, s) =>
            {
                s.DefinirPlanoPagamento(id, 29030);
                s.DefinirParcelaPlanoPagamento(id, 129030);
                var carencias = string.Join(",", s.ListarCarenciasParcelaPlanoPagamento(id, 129030).Select(c => $"{c.Codigo} {c.Dias}"));
                s.DefinirCarenciaPlanoPagamento(id, 29032);
                // Recalculation is switched on before the entry document is set and the
                // installments are generated.
                s.AtualizarRecalcularParcelas(id, true);
                var entrada = string.Join(",", s.ListarTiposDocumentoEntrada(id, 29030).Where(t => t.Codigo == 29031 || t.Codigo == 29033).Select(t => t.Codigo));
                s.DefinirDocumentoEntrada(id, 29031);
                var documento = s.ObterDocumentoPlanoPagamento(id);
                // Generates with a down payment of 2 on document 29033, leaving 10 - 2 = 8 for the
                // plan's two installments.
                var plano = s.GerarParcelasPlanoPagamento(new GerarParcelasContract { IdentificadorOrcamento = id, ComEntrada = true, CodigoDocumentoEntrada = 29033, ValorEntrada = 2 });
                return $"{carencias}; {entrada}; {documento.Codigo} {documento.Nome}; {plano.CodigoParcela}";
            }));
            // Read as the financing contract's installments, one given its document number.
            Assert.Equal("2 1 +0, 4 2 +45, 4 2 +45+1m; 4 C29, 4 ", OrcamentoNoHost.Chamar<IFinanceiroOrcamentoService>(identificador, (id, s) =>
            {
                // IgualarParcelasPrazo evens out the rest: 8 / 2 = 4 per installment, listed after
                // the down payment of 2.
                var parcelas = s.IgualarParcelasPrazo(id).ParcelasFormaPagamento;
                // parcelas[1] is the first term installment. The contract lists only the term
                // installments, so the document number appears on its first one: "4 C29, 4 ".
                var contrato = s.AtualizarParcelaContrato(id, new ParcelaContract { Codigo = parcelas[1].Codigo, NumeroDocumento = "C29" }).ParcelasFinanciamento;
                // Each due date is shown as days from today, or as 45+1m when it falls one month
                // after day 45. That gives the down payment today, the first installment on day
                // 45, and the second a month later.
                return string.Join(", ", parcelas.Select(p => $"{p.Valor} {(int)p.Tipo} +" +
                    (p.Vencimento.Value == DateTime.Today.AddDays(45).AddMonths(1) ? "45+1m" : (p.Vencimento.Value - DateTime.Today).TotalDays.ToString()))) + "; " +
                    string.Join(", ", contrato.Select(p => $"{p.Valor} {p.NumeroDocumento}"));
            }));
            // Removed through IOrcamentoService, with its answer ignored; the plan service then
            // reports no plan.
            OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) => s.RemoverPlanoPagamento(id).ToString());
            Assert.Equal("False", OrcamentoNoHost.Chamar<IPlanoPagamentoOrcamentoService>(identificador, (id, s) => s.ExistePlanoPagamento(id).ToString()));
        }
    }
}
