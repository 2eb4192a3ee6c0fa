using System;
using GalraRo.Financeiro.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ContaPagarServiceHostTests
    {
        private readonly HostFixture _banco;

        public ContaPagarServiceHostTests(HostFixture banco) => _banco = banco;

        // The invoice listing itself is T-SQL (NOLOCK, 'RowNumber'); its checks on the buyer (Empresa 2122) and the
        // supplier (Fornecedor 2125) read the people's classifications.
        [Fact]
        public void ChecksTheBuyerAndTheSupplierOfTheInvoiceListing()
        {
            _banco.Executar("insert into pessoa (oid, razaosocial) values (@p0, 'Empresa 5301')", 5301);
            _banco.Executar("insert into classificacao (oid, ritem, rcategoria) values (@p0, @p1, 2122)", 5301, 5301);

            Assert.Equal("DomainLayerException: Não existe Comprador (Empresa) com ID 5302.", HostFixture.Chamar<IContaPagarService>(s =>
                s.ListarInvoicesAntecipa(5302, new DateTime(2026, 1, 1), new DateTime(2026, 1, 31)).Count.ToString()));
            Assert.Equal("DomainLayerException: Não existe Fornecedor com ID 5303.", HostFixture.Chamar<IContaPagarService>(s =>
                s.ListarInvoicesAntecipa(5301, new DateTime(2026, 1, 1), new DateTime(2026, 1, 31), "", 5303).Count.ToString()));
        }
    }
}
