/*
 * Tests of the order services run against the shared host database: each test seeds order rows
 * and, where needed, parameters through the fixture, then calls a service through
 * HostFixture.Chamar and compares one joined string. The two checkout tests set the same two
 * parameters with the same OIDs; Parametro replaces the value each time, so each test's own
 * setting is the one in force.
 */
using System.Linq;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class PedidoServiceHostTests
    {
        private readonly HostFixture _banco;

        public PedidoServiceHostTests(HostFixture banco) => _banco = banco;

        /// <summary>
        /// Writes an order header with sales situation "1" and its complement row under the same
        /// number; a null sitManut is stored as a database NULL.
        /// </summary>
        private void Pedido(int numero, string sitManut, string referencia)
        {
            _banco.Inserir("pediclicad", "numped, sitven, sitmanut, referencia", numero, "1", (object)sitManut ?? System.DBNull.Value, referencia);
            _banco.Inserir("pediclicomplemento", "numped", numero);
        }

        [Fact]
        public void TheExclusiveLockIsReadSetAndClearedOnTheOrder()
        {
            // The lock value is stored with a trailing space, "X ", and is read back trimmed as
            // "X".
            Pedido(1101, "X ", "SKU-1101");

            // The calls run in order: read "X", set (True), read "Y", clear (True), then read an
            // empty value, which leaves the string ending in "|".
            Assert.Equal("X|True|Y|True|", HostFixture.Chamar<IPedidoService>(s =>
                s.ConsultarControleDeExclusividade(1101) + "|" + s.AdicionarControleDeExclusividade(1101) + "|" +
                s.ConsultarControleDeExclusividade(1101) + "|" + s.ExcluirControleDeExclusividade(1101) + "|" +
                s.ConsultarControleDeExclusividade(1101)));
        }

        [Fact]
        public void TheOrderIsFoundByItsIntegratorReferenceAndAnEmptyReferenceIsRefused()
        {
            Pedido(1102, null, "SKU-1102");

            Assert.Equal("1102 SKU-1102", HostFixture.Chamar<IPedidoService>(s =>
            {
                // An error is returned as its message, so a failed lookup shows in the assertion
                // text instead of throwing on r.Data.
                var r = s.ObterDadosPedidoPorReferencia("SKU-1102");
                return r.HasError ? r.Error.UserMessage : r.Data.NumeroPedidoErp + " " + r.Data.NumeroPedidoIntegrador;
            }));
            // An empty reference is refused with this message rather than searched for.
            Assert.Equal("Numero Pedido Integrador (SKU) não pode ser vazio!",
                HostFixture.Chamar<IPedidoService>(s => s.ObterDadosPedidoPorReferencia("").Error.UserMessage));
        }

        // BuscarPedidosAptosParaCheckout: the seller's orders awaiting invoicing (situation 1) paid by credit card (16200)
        // through a Cielo LIO transaction type (ADITIVO 39490 of the installment's OIDCLIENTE, 39479).
        [Fact]
        public void BuscarPedidosAptosParaCheckoutAnswersTheOrdersSituation()
        {
            // Both local-emission parameters are off here, so the order has no delivery items and
            // is taken through its card installment alone.
            _banco.Parametro(1107, "EMITE_CUPOM_NÃO_FISCAL_ENTREGA_FUTURA_LOCAL", "N");
            _banco.Parametro(1108, "EMITE_CUPOM_NÃO_FISCAL_ENTREGA_EXPEDICAO_LOCAL", "N");
            _banco.Inserir("pediclicad", "numped, sitven, codvend", 1103, "1", "V11");
            _banco.Inserir("pediclicomplemento", "numped", 1103);
            _banco.Inserir("prevclicad", "item, numped, tipodoc, oidcliente", 1104, 1103, 16200, 1105);
            _banco.Inserir("item", "oid, nome", 1105, "Cielo LIO 11");
            _banco.Inserir("aditivo", "oid, ritem, rdefinicao, nvalor", 1106, 1105, 39490, 39479);

            Assert.Equal("1103 1", HostFixture.Chamar<IOrcamentoService>(s =>
                string.Join(";", s.BuscarPedidosAptosParaCheckout("V11", 0, false).Select(p => $"{p.Numero} {p.SituacaoVenda}"))));
        }

        // With only the future-delivery local parameter on, an order whose future-delivery item is picked up at the
        // order's branch (no other branch named) is fit for checkout.
        [Fact]
        public void BuscarPedidosAptosParaCheckoutTakesLocalFutureItemsWhenOnlyTheirParameterIsOn()
        {
            _banco.Parametro(1107, "EMITE_CUPOM_NÃO_FISCAL_ENTREGA_FUTURA_LOCAL", "S");
            _banco.Parametro(1108, "EMITE_CUPOM_NÃO_FISCAL_ENTREGA_EXPEDICAO_LOCAL", "N");
            _banco.Inserir("pediclicad", "numped, sitven, codvend", 1110, "1", "V12");
            _banco.Inserir("pediclicomplemento", "numped", 1110);
            // An empty pickup branch means no branch other than the order's own, so this
            // future-delivery item counts as local.
            _banco.Inserir("itemclicad", "item, numped, tipoentr, filialretirada", 1111, 1110, "F", "");
            _banco.Inserir("prevclicad", "item, numped, tipodoc, oidcliente", 1112, 1110, 16200, 1113);
            _banco.Inserir("item", "oid, nome", 1113, "Cielo LIO 12");
            _banco.Inserir("aditivo", "oid, ritem, rdefinicao, nvalor", 1114, 1113, 39490, 39479);

            Assert.Equal("1110 1", HostFixture.Chamar<IOrcamentoService>(s =>
                string.Join(";", s.BuscarPedidosAptosParaCheckout("V12", 0, false).Select(p => $"{p.Numero} {p.SituacaoVenda}"))));
        }
    }
}
