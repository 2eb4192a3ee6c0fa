using GalraRo.Venda.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // The customer of a quotation of the Fenix stand-in, read from CLIENTE_R when the quotation takes it.
    [Collection(nameof(HostCollection))]
    public class ClienteOrcamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public ClienteOrcamentoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void GivesTheQuotationsCustomerAndTheCustomersOwnParameter()
        {
            var identificador = OrcamentoNoHost.Iniciar(_banco);

            Assert.Equal("none", OrcamentoNoHost.Chamar<IClienteOrcamentoService>(identificador, (id, s) => s.ObterClienteOrcamento(id)?.Nome ?? "none"));

            OrcamentoNoHost.Chamar<IOrcamentoService>(identificador, (id, s) => s.AtualizaClienteOrcamento(id, OrcamentoNoHost.Cliente, false).CodigoCliente.ToString());
            OrcamentoNoHost.Parametro(_banco, "PERMITE_INFORMAR_LINHA_PEDIDO_COMPRA_ORCAMENTO", OrcamentoNoHost.Cliente, "S");

            Assert.Equal("1600 Caio 16 16161616161, True", OrcamentoNoHost.Chamar<IClienteOrcamentoService>(identificador, (id, s) =>
            {
                var cliente = s.ObterClienteOrcamento(id);
                return $"{cliente.Codigo} {cliente.Nome} {cliente.CpfCnpj}, {s.ObterPermissaoInformarLinhaPedidoCompra(id)}";
            }));
        }
    }
}
