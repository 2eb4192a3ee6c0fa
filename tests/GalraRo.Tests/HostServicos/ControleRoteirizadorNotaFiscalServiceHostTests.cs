using System;
using System.Linq;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Integracao.Servicos;
using GalraRo.Tests.Sql;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ControleRoteirizadorNotaFiscalServiceHostTests
    {
        private readonly HostFixture _banco;

        public ControleRoteirizadorNotaFiscalServiceHostTests(HostFixture banco) => _banco = banco;

        // ObterPorNota lists an invoice's control records with its order, shipment and load, and the items under it.
        [Fact]
        public void ObterPorNotaListsTheInvoicedControlRecordsOfTheInvoiceWithTheirItems()
        {
            _banco.Inserir("NFSAIDACAD", ("NUMORD", 7201), ("NUMNOTA", "007201 "), ("SERIE", "1 "), ("FILIAL", "72"), ("NUMPED", 7201), ("CODTRAN", "T72"));
            _banco.Inserir("FILIALCAD", ("OID", 7201), ("FILIAL", "72"));
            _banco.Inserir("CARGA", ("NUMEROLISTA", 7201), ("NOMEMOTORISTA", "Motorista 72"));
            // Items 7201 and 7202 invoiced, 7203 not yet.
            foreach (var (item, faturado) in new[] { (7201, (object)new DateTime(2026, 3, 2)), (7202, new DateTime(2026, 3, 2)), (7203, null) })
            {
                _banco.Inserir("ITNFSAICAD", ("NUMORD", 7201), ("ID", item), ("ITEM", "00" + (item - 7200)), ("ITEMPEDIDO", item), ("CODPRO", "P" + item));
                _banco.Inserir("CONTROLEROTEIRIZADORNOTAFISCAL", ("ID", item), ("NUMEROORDEM", 7201), ("IDITEMNOTAFISCAL", item), ("OIDSTATUS", 38620),
                    ("JSONENVIADOROTEIRIZADOR", "{}"), ("IDROMANEIOROTEIRIZADOR", 7209), ("CODIGOEVENTOROTEIRIZADOR", 3));
                _banco.Inserir("ITEMCLICOMPLEMENTO", ("RITEM", item), ("NUMPED", 7201), ("REMESSA", 2));
                _banco.Inserir("ITEMFATURADO", ("ID", item), ("ITEM", item), ("NUMEROLISTA", 7201), ("FATURADO", faturado));
            }

            Assert.Equal("1: 7201 007201-1 72/7201 pedido 7201/2 38620 romaneio 7209 evento 3 T72 Motorista 72 [P7201:7201,P7202:7202]", HostFixture.Chamar<IControleRoteirizadorNotaFiscalService>(s =>
            {
                var pagina = s.ObterPorNota(new ControleRoteirizadorNotaFiscalPorNotaContract { NumeroOrdem = 7201 });
                return pagina.RowsCount + ": " + string.Join(",", pagina.Entities.Select(n => $"{n.NumeroOrdem} {n.NumeroNota}-{n.SerieNota} {n.CodigoFilial}/{n.OidFilial} pedido {n.NumeroPedido}/{n.RemessaPedido} " +
                    $"{n.OidStatus} romaneio {n.IDRomaneioRoteirizador} evento {n.CodigoEventoRoteirizador} {n.CodigoTransportadora} {n.NomeMotorista} [{string.Join(",", n.Itens.Select(i => i.CodigoProduto + ":" + i.IdItem))}]"));
            }));
        }

        // The event update of an invoice's control records.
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
