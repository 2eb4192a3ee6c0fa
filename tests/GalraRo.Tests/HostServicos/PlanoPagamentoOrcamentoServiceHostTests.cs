using System.Linq;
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

            Assert.Equal("False, 1630 Plano 16", OrcamentoNoHost.Chamar<IPlanoPagamentoOrcamentoService>(identificador, (id, s) =>
                s.ExistePlanoPagamento(id) + ", " + string.Join(",", s.ListarPlanosPagamento(id).Select(p => p.Codigo + " " + p.Nome))));
            Assert.Equal("True, 1630: 100016", OrcamentoNoHost.Chamar<IPlanoPagamentoOrcamentoService>(identificador, (id, s) =>
            {
                s.DefinirPlanoPagamento(id, 1630);
                var plano = s.ObterPlanoPagamento(id);
                return s.ExistePlanoPagamento(id) + ", " + plano.CodigoPlanoPagamento + ": " + string.Join(",", plano.ParcelasPlanoPagamento.Select(p => p.Codigo));
            }));
        }
    }
}
