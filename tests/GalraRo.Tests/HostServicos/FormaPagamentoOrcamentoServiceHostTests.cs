using System.Linq;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The payment forms of a quotation of the Fenix stand-in: those of FORMADEPAGAR_R, and the one the quotation keeps.
    [Collection(nameof(HostCollection))]
    public class FormaPagamentoOrcamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public FormaPagamentoOrcamentoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListsThePaymentFormsAndGivesTheOneTheQuotationKeeps()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("True, none", OrcamentoNoHost.Chamar<IFormaPagamentoOrcamentoService>(identificador, (id, s) =>
                s.ListarFormasPagamento(id).Any(f => f.Codigo == OrcamentoNoHost.FormaPagamento && f.Nome == "A vista 16") + ", " +
                (s.ObterFormaPagamento(id)?.Nome ?? "none")));

            OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) =>
                s.AtualizarFormaPagamentoOrcamento(id, OrcamentoNoHost.FormaPagamento, null, false).CodigoFormaPagamento.ToString());

            Assert.Equal("1620 A vista 16", OrcamentoNoHost.Chamar<IFormaPagamentoOrcamentoService>(identificador, (id, s) =>
            {
                var forma = s.ObterFormaPagamento(id);
                return forma.Codigo + " " + forma.Nome;
            }));
        }
    }
}
