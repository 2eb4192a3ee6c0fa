using System;
using System.Linq;
using GalraRo.Financeiro.Contratos;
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
            _banco.Executar("insert into planodepagamento (oid, rfinanceira, rformadepagar, rtipodedocumento, seguroempresa, segurofinanceira, vendor, inicio, termino) " +
                            "values (@p0, 0, 0, 0, 0, 0, false, @p2, @p3), (@p1, 0, 0, 0, 0, 0, false, @p2, @p2)", 5201, 5202, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1));

            Assert.Equal("5201 Plano 5201 10x", HostFixture.Chamar<IPlanoPagamentoService>(s =>
                string.Join(",", new[] { 5201, 5202 }.SelectMany(p => s.Obter(null, false, true, p)).Select(p => p.Oid + " " + p.Nome))));
            Assert.Equal("True: Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [5299] informado.",
                HostFixture.Chamar<IPlanoPagamentoService>(s =>
                {
                    var resultado = s.ObterMapeamentoPlanoPagamentoECommerce(new FiltroPlanoDePagamentoECommerceContract { OidPlataforma = 5299 });
                    return resultado.HasError + ": " + resultado.Error.UserMessage;
                }));
        }
    }
}
