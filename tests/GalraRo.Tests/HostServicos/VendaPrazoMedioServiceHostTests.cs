using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // With a term table (rows in VENDAPRAZOMEDIO) the check goes on to ParametroRepository's count of the parameter
    // FORMADEPAGAR_PRAZO_MEDIO, and PendenciaPrazoMedioEntrega reads that parameter first: both are T-SQL ((NOLOCK),
    // table CATEGORIA) that PostgreSQL cannot run (see README). Without a term table the check ends before that.
    [Collection(nameof(HostCollection))]
    public class VendaPrazoMedioServiceHostTests
    {
        private readonly HostFixture _banco;

        public VendaPrazoMedioServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ExisteVendaPrazoMedioEFormaDepagamentoIsFalseWithoutATermTable()
        {
            Assert.Equal(0L, _banco.Executar("select count(*) from vendaprazomedio"));
            Assert.Equal("False", HostFixture.Chamar<IVendaPrazoMedioService>(s => s.ExisteVendaPrazoMedioEFormaDepagamento().ToString()));
        }
    }
}
