using System;
using System.Linq;
using GalraRo.Integracao.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class EventoRoteirizadorServiceHostTests
    {
        private readonly HostFixture _banco;

        public EventoRoteirizadorServiceHostTests(HostFixture banco) => _banco = banco;

        // An event whose nota fiscal control step is still 0 is pending; one whose steps are all 1 is not.
        [Fact]
        public void ListsThePendingEventsAndGivesTheLastInternalId()
        {
            const string colunas = "insert into eventoroteirizador (id, idromaneio, codigoevento, descricaoevento, numeropedido, remessa, dataevento, idinternoeventoroteirizador, " +
                                   "adicionarhistoricoexpedicao, atualizarcanhotonotafiscal, adicionarocorrenciasam, confirmarentregaexpedicao, adicionarcontroleroteirizadornotafiscal) ";
            _banco.Executar(colunas + "values (@p0, @p1, 7, 'entregue', @p2, 1, @p3, @p4, 1, 1, 1, 0, 0)", 6111, 6112, 6113, new DateTime(2026, 1, 5), 6114);
            _banco.Executar(colunas + "values (@p0, @p1, 3, 'erro', @p2, 1, @p3, @p4, 1, 1, 1, 1, 1)", 6115, 6112, 6113, new DateTime(2026, 1, 6), 6116);

            Assert.Equal("6114:7:entregue:6113", HostFixture.Chamar<IEventoRoteirizadorService>(s => string.Join(",",
                s.ListarEventosNaoProcessados().Select(e => $"{e.IdInternoEventoRoteirizador}:{e.CodigoEvento}:{e.DescricaoEvento}:{e.NumeroPedido}"))));
            Assert.Equal("6116", HostFixture.Chamar<IEventoRoteirizadorService>(s => s.ObterIdUltimoEventoRoteirizador().ToString()));
        }
    }
}
