using System;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class CancelamentoOrcamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public CancelamentoOrcamentoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void TheCreditReceiptOfACancelledOrderNamesTheOrder()
        {
            // No customer or seller on the rows: ClienteMap's and VendedorMap's formulas are T-SQL (see the report).
            _banco.Inserir("pediclicad", "numped, sitven, codclie", 1111, "3", DBNull.Value);
            _banco.Inserir("pediclicomplemento", "numped", 1111);
            _banco.Inserir("pedidocancelado", "identificador, numped", 1110, 1111);

            Assert.Equal("1111 0", HostFixture.Chamar<ICancelamentoOrcamentoService>(s =>
            {
                var comprovante = s.ObterComprovanteOrcamentoCancelado(1110);
                return comprovante.NumeroPedido + " " + comprovante.TotalCancelado;
            }));
        }
    }
}
