/*
 * Checks that saving an order integration log writes a MULOGPEDIDOSITE row stamped with a date,
 * and that an ERP order number of 7 or less is refused.
 */
using GalraRo.Comum.Servicos;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class MuLogIntegracaoPedidoServiceHostTests
    {
        private readonly HostFixture _banco;

        public MuLogIntegracaoPedidoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void SalvarWritesTheOrderLogWithTheDatabaseTimeAndRefusesAnOrderNumberOfSevenOrLess()
        {
            Assert.Equal("True", HostFixture.Chamar<IMuLogIntegracaoPedidoService>(s => s.Salvar(new MuLogIntegracaoPedidoContract
                { NumeroPedidoIntegrador = "EC3600", NumeroPedidoErp = 3601, OidPlataforma = 39598, Operacao = "IMP", Status = "OK", Estacao = "EST3600", UsuarioWS = "ws" }).Data.ToString()));
            // NumeroPedidoErp is stored in NUMPED and NumeroPedidoIntegrador in NUMPEDECOMMERCE.
            // The test checks only that DATA is filled, not its value.
            Assert.Equal("3601|39598|IMP|OK|EST3600", _banco.Executar("select numped || '|' || rplataforma || '|' || operacao || '|' || status || '|' || estacao from mulogpedidosite where numpedecommerce = @p0 and data is not null", "EC3600"));
            // NumeroPedidoErp 5 is not more than 7. The message names the property NumeroPedido
            // rather than the contract's field.
            Assert.Equal("Valor da propriedade 'NumeroPedido' inválido. Não pode ser vazio e deve ser maior que 7.", HostFixture.Chamar<IMuLogIntegracaoPedidoService>(s => s.Salvar(new MuLogIntegracaoPedidoContract
                { NumeroPedidoIntegrador = "EC3602", NumeroPedidoErp = 5, OidPlataforma = 39598, Operacao = "IMP", Status = "OK", Estacao = "EST3600" }).Error.UserMessage));
        }
    }
}
