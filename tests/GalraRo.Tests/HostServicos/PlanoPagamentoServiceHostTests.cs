/*
 * Checks the payment plan service against rows inserted straight into its tables. It covers which
 * plans are valid today, the e-commerce mapping by platform, and a plan option's financing
 * simulation in both directions.
 */
using System;
using System.Linq;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Financeiro.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class PlanoPagamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public PlanoPagamentoServiceHostTests(HostFixture banco) => _banco = banco;

        // Plan 5201 is valid today, plan 5202 ended yesterday.
        [Fact]
        public void ListsTheValidPaymentPlansAndRejectsAnUnknownECommercePlatform()
        {
            _banco.Executar("insert into item (oid, nome) values (@p0, 'Plano 5201 10x'), (@p1, 'Plano 5202 vencido')", 5201, 5202);
            // @p2 is yesterday and @p3 is tomorrow. 5201 runs from yesterday to tomorrow, while
            // 5202 both starts and ends yesterday, so only 5201 is answered.
            _banco.Executar("insert into planodepagamento (oid, rfinanceira, rformadepagar, rtipodedocumento, seguroempresa, segurofinanceira, vendor, inicio, termino) " +
                            "values (@p0, 0, 0, 0, 0, 0, false, @p2, @p3), (@p1, 0, 0, 0, 0, 0, false, @p2, @p2)", 5201, 5202, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1));

            Assert.Equal("5201 Plano 5201 10x", HostFixture.Chamar<IPlanoPagamentoService>(s =>
                string.Join(",", new[] { 5201, 5202 }.SelectMany(p => s.Obter(null, false, true, p)).Select(p => p.Oid + " " + p.Nome))));
            Assert.Equal("True: Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [5299] informado.",
                HostFixture.Chamar<IPlanoPagamentoService>(s =>
                {
                    // No platform 5299 exists, and the error is answered in the result rather than
                    // thrown.
                    var resultado = s.ObterMapeamentoPlanoPagamentoECommerce(new FiltroPlanoDePagamentoECommerceContract { OidPlataforma = 5299 });
                    return resultado.HasError + ": " + resultado.Error.UserMessage;
                }));
        }

        // Filtered by platform only (no market code): each market of the platform, here one without payment plans.
        [Fact]
        public void ObterMapeamentoPlanoPagamentoECommerceGivesTheMarketsOfThePlatform()
        {
            // Platform 39338 integrates products and is not deactivated, so it passes the checks
            // named in the error above.
            _banco.Executar("insert into plataforma_ecommerce (oid, integraprodutos, desativado) values (@p0, true, false)", 39338);
            _banco.Executar("insert into mercado_ecommerce (id, codigo, nome, rplataforma) values (@p0, 'M520', 'Mercado 520', @p1)", 5203, 39338);

            Assert.Equal("39338 M520 Mercado 520: 0", HostFixture.Chamar<IPlanoPagamentoService>(s =>
            {
                var resultado = s.ObterMapeamentoPlanoPagamentoECommerce(new FiltroPlanoDePagamentoECommerceContract { OidPlataforma = 39338 });
                // Each market is shown with its count of plans, which is 0 here since M520 has
                // none.
                return resultado.HasError ? resultado.Error.UserMessage : string.Join(",", resultado.Data.Select(m =>
                    $"{m.OidPlataforma} {m.CodigoMercadoIntegrador} {m.NomeMercadoIntegrador}: {m.PlanosDePagamentoMercado.Count}"));
            }));
        }

        // The plans, their options and grace periods through the Fenix classes; the financing simulation of an option of
        // 3 installments at 2 % a month (after 60 days of grace, one month's interest more) both ways.
        [Fact]
        public void SimularFinanciamentoGivesTheInstallmentOfTheFinancedValueAndBack()
        {
            _banco.Inserir("item", "oid, nome", 29040, "Plano 29 3x");
            _banco.Inserir("planodepagamento", "oid", 29040);
            _banco.Executar("insert into parcelaplano (oid, rplanodepagamento, nome, quantparcelas, taxames1) values (@p0, @p1, '3x 29', 3, 2)", 129040, 29040);
            _banco.Inserir("carenciaparcela", "oid, rparcelaplano, dias", 29042, 129040, 60);
            // The entry document type the simulation sets (11056).
            _banco.Executar("insert into categoria_r (oid, nome) select 11056, 'Entrada' where not exists (select 1 from categoria_r where oid = 11056)");
            _banco.Executar("insert into tipodedocumento (oid, rfontedovalor, rtratamento) select 11056, 0, 0 where not exists (select 1 from tipodedocumento where oid = 11056)");

            Assert.Equal("29040 Plano 29 3x; 129040 3; 60; 104.03 106.11; 300.01", HostFixture.Chamar<IPlanoPagamentoService>(s =>
            {
                var simulacao = new SimularFinanciamentoContract { CodigoPlanoPagamento = 29040, CodigoParcela = 129040, ValorFinanciado = 300 };
                // 300 over 3 installments at 2 %: 300 × 0.02 / (1 − 1.02^−3) = 6 / 0.057678 ≈
                // 104.03.
                var semCarencia = s.SimularFinanciamento(simulacao).ValorParcela;
                // The same contract is reused with the 60-day grace added, which costs one month's
                // interest more: 104.03 × 1.02 ≈ 106.11.
                simulacao.CodigoCarencia = 29042;
                var comCarencia = s.SimularFinanciamento(simulacao).ValorParcela;
                // The other way round: 104.03 a month is worth 104.03 × 0.057678 / 0.02 ≈ 300.01.
                // The extra cent over 300 comes from the installment having been rounded up.
                var total = s.SimularFinanciamento(new SimularFinanciamentoContract { CodigoPlanoPagamento = 29040, CodigoParcela = 129040, ValorParcela = 104.03 }).ValorFinanciado;
                // Plans, options and grace periods are filtered to 29040 and 129040 so that other
                // rows in the shared database stay out of the answer.
                return string.Join(",", s.ListarPlanosPagamento().Where(p => p.Codigo == "29040").Select(p => $"{p.Codigo} {p.Nome}")) + "; " +
                       string.Join(",", s.ListarParcelasPlanoPagamento(29040).Select(p => $"{p.Codigo} {p.Quantidade}")) + "; " +
                       string.Join(",", s.ListarCarenciasParcelaPlanoPagamento(129040).Select(c => c.Dias)) + $"; {semCarencia} {comCarencia}; {total}";
            }));
        }
    }
}
