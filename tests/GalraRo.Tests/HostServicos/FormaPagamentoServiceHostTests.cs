using System.Linq;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class FormaPagamentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public FormaPagamentoServiceHostTests(HostFixture banco) => _banco = banco;

        // The Fenix component's payment form class lists FORMADEPAGAR_R by name.
        [Fact]
        public void ListarGivesThePaymentFormsByName()
        {
            _banco.Executar("insert into formadepagar_r (oid, nome) values (@p0, 'Boleto 9501'), (@p1, 'A vista 9502')", 9501, 9502);

            Assert.Equal("9502:A vista 9502,9501:Boleto 9501", HostFixture.Chamar<IFormaPagamentoService>(s =>
                string.Join(",", s.Listar().Where(f => f.Codigo / 100 == 95).Select(f => f.Codigo + ":" + f.Nome))));
        }

        // The e-commerce mapping's own check of the platform.
        [Fact]
        public void RejectsAnUnknownECommercePlatformInTheMapping()
        {
            Assert.Equal("True: Plataforma de integração ecommerce inexistente, desativada ou não integra produtos via API para o OidPlataforma [5401] informado.",
                HostFixture.Chamar<IFormaPagamentoService>(s =>
                {
                    var resultado = s.ObterMapeamentoFormaPagamentoTipoDocumentoECommerce(new FiltroMapeamentoFormaPagamentoTipoDocumentoECommerceContract { OidPlataforma = 5401 });
                    return resultado.HasError + ": " + resultado.Error.UserMessage;
                }));
        }
    }
}
