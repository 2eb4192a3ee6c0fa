using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class PedidoServiceHostTests
    {
        private readonly HostFixture _banco;

        public PedidoServiceHostTests(HostFixture banco) => _banco = banco;

        private void Pedido(int numero, string sitManut, string referencia)
        {
            _banco.Inserir("pediclicad", "numped, sitven, sitmanut, referencia", numero, "1", (object)sitManut ?? System.DBNull.Value, referencia);
            _banco.Inserir("pediclicomplemento", "numped", numero);
        }

        [Fact]
        public void TheExclusiveLockIsReadSetAndClearedOnTheOrder()
        {
            Pedido(1101, "X ", "SKU-1101");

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
                var r = s.ObterDadosPedidoPorReferencia("SKU-1102");
                return r.HasError ? r.Error.UserMessage : r.Data.NumeroPedidoErp + " " + r.Data.NumeroPedidoIntegrador;
            }));
            Assert.Equal("Numero Pedido Integrador (SKU) não pode ser vazio!",
                HostFixture.Chamar<IPedidoService>(s => s.ObterDadosPedidoPorReferencia("").Error.UserMessage));
        }
    }
}
