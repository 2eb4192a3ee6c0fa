/*
 * Checks that ITransacaoPedidoEcommerceService.BuscarPorPedido returns only the transactions whose
 * numped matches the order asked for.
 */
using System.Linq;
using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class TransacaoPedidoEcommerceServiceHostTests
    {
        private readonly HostFixture _banco;

        public TransacaoPedidoEcommerceServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void TheOrdersTransactionsAreFoundByOrderNumber()
        {
            _banco.Inserir("transacao_pedido_ecommerce", "id, numped, nsu, valor", 1131, 1130, "NSU-A", 10.5);
            _banco.Inserir("transacao_pedido_ecommerce", "id, numped, nsu, valor", 1132, 1130, "NSU-B", 20.0);
            // This row belongs to order 1139, so it must not appear for 1130.
            _banco.Inserir("transacao_pedido_ecommerce", "id, numped, nsu, valor", 1133, 1139, "NSU-C", 30.0);

            // Sorting by Id fixes the order; with InvariantCulture, 10.5 prints with a dot and
            // 20.0 prints as 20.
            Assert.Equal("NSU-A 10.5,NSU-B 20", HostFixture.Chamar<ITransacaoPedidoEcommerceService>(s => string.Join(",",
                s.BuscarPorPedido(1130).OrderBy(t => t.Id).Select(t => t.NSU + " " + t.Valor.ToString(System.Globalization.CultureInfo.InvariantCulture)))));
        }
    }
}
