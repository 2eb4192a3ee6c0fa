using GalraRo.Comum;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The average term of a payment form (parameter FORMADEPAGAR_PRAZO_MEDIO set for the form) against the term
    // table (VENDAPRAZOMEDIO) by the sale's value.
    [Collection(nameof(HostCollection))]
    public class VendaPrazoMedioServiceHostTests
    {
        private readonly HostFixture _banco;

        public VendaPrazoMedioServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void APaymentFormsTermAboveTheTablesTermForTheValueIsPending()
        {
            _banco.Executar("insert into vendaprazomedio (valorveninicial, valorvenfinal, prazomedio) values (0, 999.99, 60), (1000, 5000, 30)");
            _banco.Parametro(83210, "FORMADEPAGAR_PRAZO_MEDIO", "45", 83201, TipoParametro.FormaPagamento);

            Assert.Equal("True True False", HostFixture.Chamar<IVendaPrazoMedioService>(s =>
                $"{s.ExisteVendaPrazoMedioEFormaDepagamento()} {s.PendenciaPrazoMedioEntrega(83201, 1500)} {s.PendenciaPrazoMedioEntrega(83201, 500)}"));
        }
    }
}
