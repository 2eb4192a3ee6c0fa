/*
 * Checks that the order-history service writes an entry under the next OID of CONTROLAOID's
 * counter and returns that OID.
 */
using GalraRo.Comum;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // Gravar takes the entry's OID from ControlaOIDRepository.ObterNovoOID (the probe CAST('2003-12-31' AS datetime),
    // the sequences of SYS.SEQUENCES, then CONTROLAOID's counter, as no SEQ_HISTORICOPEDIDO is made).
    [Collection(nameof(HostCollection))]
    public class HistoricoPedidoServiceHostTests
    {
        private readonly HostFixture _banco;

        public HistoricoPedidoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void GravarWritesTheEntryUnderTheNextOidOfTheCounter()
        {
            // The counter table is emptied and set to 6400, so the next OID is 6401; keeping a
            // single counter row lets the select below join it without duplicates.
            _banco.Executar("delete from controlaoid; insert into controlaoid (ultimooid) values (@p0)", 6400);

            Assert.Equal("6401", HostFixture.Chamar<IHistoricoPedidoService>(s => s.Gravar(new HistoricoPedidoContract
            {
                CodigoFilial = "64", NumeroPedido = 6401, CodigoVendedor = "V64", SituacaoVenda = SituacaoVenda.Incluido, Historico = "Pedido incluído."
            }).ToString()));
            // Reads the row back by OID 6401 and expects the counter to hold 6401.
            // SituacaoVenda.Incluido is stored as 'I', and only the first 25 characters of the
            // text are compared, which are the given text followed by ' Versão: '.
            Assert.Equal("64|6401|V64|I|Pedido incluído. Versão: |6401", _banco.Executar(
                "select h.filial || '|' || h.numped || '|' || h.codvend || '|' || h.sitven || '|' || left(h.historico, 25) || '|' || c.ultimooid " +
                "from historicopedido h, controlaoid c where h.oid = @p0", 6401));
        }
    }
}
