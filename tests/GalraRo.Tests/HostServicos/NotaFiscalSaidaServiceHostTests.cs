using System;
using System.Linq;
using GalraRo.Fiscal.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class NotaFiscalSaidaServiceHostTests
    {
        private readonly HostFixture _banco;

        public NotaFiscalSaidaServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListsTheOutgoingNotesOfAnOrderAndRejectsAnUnknownNote()
        {
            _banco.Executar("insert into nfsaidacad (numord, oiddocdeorigem, numped, numnota, serie, dtemis, valcontab) values (@p0, @p0, 5501, '005501', '1', @p2, 150.5), (@p1, @p1, 5501, '005502', '1', @p2, 20)",
                5501, 5502, new DateTime(2026, 3, 2));

            Assert.Equal("5501 005501-1 150.5,5502 005502-1 20", HostFixture.Chamar<INotaFiscalSaidaService>(s =>
                string.Join(",", s.ListarNotasFiscaisPedido(5501).OrderBy(n => n.Codigo).Select(n => n.Codigo + " " + n.Numero + "-" + n.Serie + " " + n.ValorTotal.ToString(System.Globalization.CultureInfo.InvariantCulture)))));
            Assert.Equal("ServiceLayerException: Nota Fiscal não encontrada.", HostFixture.Chamar<INotaFiscalSaidaService>(s => s.AtualizarEstoqueDeposito(5599).ToString()));
        }
    }
}
