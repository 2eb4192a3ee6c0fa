using System;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Integracao.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ControleRoteirizadorNotaFiscalServiceHostTests
    {
        private readonly HostFixture _banco;

        public ControleRoteirizadorNotaFiscalServiceHostTests(HostFixture banco) => _banco = banco;

        // Gravar reads the invoice item, whose mapping's NumeroCarga formula is T-SQL (top 1), and ObterPorNota's SQL is
        // T-SQL (nolock): the event update of an invoice's control records is the operation that runs on PostgreSQL.
        [Fact]
        public void PutsTheEventOnEveryControlRecordOfTheInvoiceWithAHistoryEntryEach()
        {
            _banco.Executar("insert into controleroteirizadornotafiscal (id, numeroordem, iditemnotafiscal, criadoem, oidstatus, atualizadoem, observacao, codigoeventoroteirizador) " +
                            "values (@p0, @p1, @p2, @p3, 38619, @p3, 'enviada', 1), (@p4, @p1, @p5, @p3, 38619, @p3, 'enviada', 1)", 6151, 6152, 6153, new DateTime(2026, 1, 5), 6154, 6155);

            Assert.Equal("True", HostFixture.Chamar<IControleRoteirizadorNotaFiscalService>(s => s.AtualizarEvento(new ControleRoteirizadorNotaFiscalAtualizarEventoContract
            {
                NumeroOrdem = 6152, CodigoEventoRoteirizador = 7, DescricaoEventoRoteirizador = "entregue"
            }).ToString()));
            Assert.Equal("6153:7:7/entregue,6155:7:7/entregue", _banco.Executar(
                "select string_agg(c.iditemnotafiscal || ':' || c.codigoeventoroteirizador || ':' || h.codigoeventoroteirizador || '/' || h.descricaoeventoroteirizador, ',' order by c.id) " +
                "from controleroteirizadornotafiscal c join controleroteirizadornotafiscalhistorico h on h.idcontroleroteirizadornotafiscal = c.id where c.numeroordem = @p0", 6152));
            Assert.Equal("ServiceLayerException: ID Romaneio Roteirizador (6159) não encontrado!", HostFixture.Chamar<IControleRoteirizadorNotaFiscalService>(s =>
                s.AtualizarEvento(new ControleRoteirizadorNotaFiscalAtualizarEventoContract { IDRomaneioRoteirizador = 6159, CodigoEventoRoteirizador = 7 }).ToString()));
        }
    }
}
