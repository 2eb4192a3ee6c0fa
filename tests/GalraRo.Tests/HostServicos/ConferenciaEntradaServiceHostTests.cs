using System;
using GalraRo.Compra.Servicos;
using GalraRo.Integracao.Contratos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ConferenciaEntradaServiceHostTests
    {
        private readonly HostFixture _banco;

        public ConferenciaEntradaServiceHostTests(HostFixture banco) => _banco = banco;

        // The check itself (ConferenciaEntrada) reads the note item with T-SQL (TOP, NOLOCK). A note whose latest
        // entry log is "C" (OperacaoConfirmada) is not confirmed again.
        [Fact]
        public void LeavesAnAlreadyConfirmedNoteAsItIsAndRequiresALoggedUserToCheckAnItem()
        {
            _banco.Executar("insert into logoperacaoentradasaida (numoperacao, datahora, numord, sitnota, tiponf) values (@p0, @p2, @p1, '1', 'E'), (@p0 + 1, @p3, @p1, 'C', 'E')",
                5701, 5701, new DateTime(2026, 2, 1, 8, 0, 0), new DateTime(2026, 2, 1, 9, 0, 0));

            Assert.Equal("False", HostFixture.Chamar<IConferenciaEntradaService>(s => s.TratarNotaTotalmenteConferida(5701).ToString()));
            // The client's credential carries no "OidUsuario".
            Assert.Equal("ServiceLayerException: Não existe usuário logado", HostFixture.Chamar<IConferenciaEntradaService>(s =>
                s.ConferenciaEntrada(new ConferenciaEntradaContract { OidTipoIntegracao = 5799, IdItemNota = 5701, QuantidadeConferida = 1 }).ToString()));
        }
    }
}
