using System;
using GalraRo.Compra.Servicos;
using GalraRo.Integracao.Contratos;
using GalraRo.Tests.Sql;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ConferenciaEntradaServiceHostTests
    {
        private readonly HostFixture _banco;

        public ConferenciaEntradaServiceHostTests(HostFixture banco) => _banco = banco;

        // A logged user (OidUsuario in the credential) checks 4 of the 10 units of the first item of an entry note that
        // awaits checking (latest log "1"): a new check list (CONFEREPEDIDO) holds the item's count and the note points at
        // it; the note's other item is not checked yet, so the note is not confirmed.
        [Fact]
        public void ConferenciaEntradaRecordsTheCheckedQuantityOfTheItemOnANewCheckList()
        {
            _banco.Inserir("ITNFENTCAD", ("NUMORD", 5711), ("ITEM", "001"), ("ID", 5711), ("CODPRO", "P5711"), ("QUANT", 10m), ("FILIAL", "57"), ("NUMPED", 0), ("FACONV", 1.0));
            _banco.Inserir("ITNFENTCAD", ("NUMORD", 5711), ("ITEM", "002"), ("ID", 5712), ("CODPRO", "P5712"), ("QUANT", 5m), ("FILIAL", "57"), ("NUMPED", 0), ("FACONV", 1.0));
            _banco.Inserir("COMPLEMENTONFENTRA", ("NUMORD", 5711));
            _banco.Inserir("LOGOPERACAOENTRADASAIDA", ("NUMOPERACAO", 5711), ("DATAHORA", new DateTime(2026, 2, 2, 8, 0, 0)), ("NUMORD", 5711), ("SITNOTA", "1"), ("TIPONF", "E"));
            _banco.Inserir("PRODUTOCAD", ("CODPRO", "P5711"), ("DESCR", "Tinta 5711"));

            var lista = ClienteUsuario.Chamar<IConferenciaEntradaService>(5799, s =>
                s.ConferenciaEntrada(new ConferenciaEntradaContract { OidTipoIntegracao = 38604, IdItemNota = 5711, CodigoProduto = "P5711", QuantidadeConferida = 4 }).ToString());
            Assert.Equal(lista + ":57:0|4:7|" + lista, _banco.Executar(
                "select p.numerolista || ':' || p.filial || ':' || p.emuso || '|' || i.quantconferida || ':' || i.ritemvolume || '|' || c.numerolistaconferencia " +
                "from conferepedidoitem i join conferepedido p on p.numerolista = i.numerolista join complementonfentra c on c.numord = i.numord where i.numord = @p0 and i.item = '001'", 5711));
        }

        // An item with a lot (SAIDALOTE) that shares no tint with another item of its note is checked with its lot: the
        // lot's count goes on the check list (CONFEREPEDIDOITEMLOTE); the note's other item is not checked yet.
        [Fact]
        public void ConferenciaEntradaRecordsTheLotOfAnItemThatSharesNoTint()
        {
            _banco.Inserir("ITNFENTCAD", ("NUMORD", 5721), ("ITEM", "001"), ("ID", 5721), ("CODPRO", "P5721"), ("QUANT", 10m), ("FILIAL", "57"), ("NUMPED", 0), ("FACONV", 1.0));
            _banco.Inserir("ITNFENTCAD", ("NUMORD", 5721), ("ITEM", "002"), ("ID", 5722), ("CODPRO", "P5722"), ("QUANT", 5m), ("FILIAL", "57"), ("NUMPED", 0), ("FACONV", 1.0));
            _banco.Inserir("COMPLEMENTONFENTRA", ("NUMORD", 5721));
            _banco.Inserir("LOGOPERACAOENTRADASAIDA", ("NUMOPERACAO", 5721), ("DATAHORA", new DateTime(2026, 2, 3, 8, 0, 0)), ("NUMORD", 5721), ("SITNOTA", "1"), ("TIPONF", "E"));
            _banco.Inserir("PRODUTOCAD", ("CODPRO", "P5721"), ("DESCR", "Tinta 5721"));
            _banco.Inserir("SAIDALOTE", ("NUMORD", 5721), ("RITEM", "001"), ("LOTEINTERNO", "L5721"), ("CODPRO", "P5721"), ("FILIAL", "57"), ("QUANT", 10m));

            var lista = ClienteUsuario.Chamar<IConferenciaEntradaService>(5799, s =>
                s.ConferenciaEntrada(new ConferenciaEntradaContract { OidTipoIntegracao = 38604, IdItemNota = 5721, CodigoProduto = "P5721", LoteInterno = "L5721", QuantidadeConferida = 4 }).ToString());
            Assert.Equal(lista + " L5721 4", _banco.Executar(
                "select numerolista || ' ' || lote || ' ' || quantconferida::float from conferepedidoitemlote where numord = @p0", 5721));
        }

        // A note whose latest entry log is "C" (OperacaoConfirmada) is not confirmed again.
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
