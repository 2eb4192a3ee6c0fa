/*
 * Three cancellation tests. The first reads the credit receipt of an order seeded directly in the
 * tables. The second cancels a saved quotation through the service and checks the order's
 * situation in the database. The third builds the maximum-discount repository itself on the host's
 * session factory, without going through a service client.
 */
using System;
using System.Linq;
using GalraRo.Venda.Contratos.Orcamento.Cancelamento;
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

            // "1111 0": the receipt names the order, and its cancelled total is zero since no
            // items were inserted.
            Assert.Equal("1111 0", HostFixture.Chamar<ICancelamentoOrcamentoService>(s =>
            {
                var comprovante = s.ObterComprovanteOrcamentoCancelado(1110);
                return comprovante.NumeroPedido + " " + comprovante.TotalCancelado;
            }));
        }

        [Fact]
        public void CancelarOrcamentoCancelsASavedQuotation()
        {
            // Salvo returns the number of a quotation saved through the host; motive M16 must
            // exist for CodigoMotivo below.
            var numero = OrcamentoNoHost.Salvo(_banco);
            _banco.Inserir("motivoscad", "motivo, nome", "M16", "Desistiu");

            // The number crosses into the call as a string and is parsed back; P16A and P16B are
            // the products of the quotation Salvo saved.
            Assert.Equal("P16A,P16B: Orcamento cancelado com sucesso!", OrcamentoNoHost.Chamar<ICancelamentoOrcamentoService>(numero.ToString(), (n, s) =>
            {
                var pedido = s.ObterPedido(int.Parse(n));
                // Every item of the order is passed, so the whole quotation is cancelled.
                var cancelamento = new CancelarOrcamentoContract
                {
                    Itens = pedido.Itens, CodigoMotivo = "M16", Observacao = "Desistiu", SituacaoFinanceira = "n", SituacaoFiscal = "n"
                };
                return string.Join(",", pedido.Itens.Select(i => i.CodigoProduto)) + ": " + s.CancelarOrcamento(int.Parse(n), cancelamento, null).Mensagem;
            }));
            // Afterwards sitven is "3", the same situation the receipt test seeds for a cancelled
            // order.
            Assert.Equal("3", _banco.Executar("select sitven from pediclicad where numped = @p0", numero));
        }

        // The largest discount recorded against an order's credit notes (RelacionaNotaCreditoOrcamentoRepository, which a
        // credit note of a cancellation reads when VALIDAR_DESCONTO_MAXIMO_FORMAPGTO_CREDITO_CLIENTE_ORCAMENTO is S), on the
        // host's session factory: the order's largest, as a decimal; 0 for an order without credit.
        [Fact]
        public void ObterPercentualDescontoMaximoDoPedidoGivesTheLargestRecordedDiscount()
        {
            // The cash-entry row for order 36400 sits beside the two discount rows.
            _banco.Inserir("lancheccxa", "idlanchec, numped, documen", 36400, 36400, 8023);
            _banco.Inserir("relacionanotacreditoorcamento", "id, numped, descmaximo", 36401, 36400, 7.5m);
            _banco.Inserir("relacionanotacreditoorcamento", "id, numped, descmaximo", 36402, 36400, 12.5m);
            // The repository gets its SessionFactory straight from the fixture's Spring object.
            var repositorio = new GalraRo.Venda.Repositorios.RelacionaNotaCreditoOrcamentoRepository { SessionFactory = (NHibernate.ISessionFactory)_banco.SessionFactoryObject.GetObject() };

            // 12.5 is the larger of 7.5 and 12.5 for order 36400; order 36499 has no rows and
            // gives 0.
            Assert.Equal((12.5m, 0m), (repositorio.ObterPercentualDescontoMaximoDoPedido(36400), repositorio.ObterPercentualDescontoMaximoDoPedido(36499)));
        }
    }
}
