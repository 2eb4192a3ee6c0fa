/*
 * Checks that e-commerce parameters are looked up by platform and internal name, and that an
 * unknown name is answered in the result's Error instead of being thrown.
 */
using System.Linq;
using GalraRo.Comum.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ParametroECommerceServiceHostTests
    {
        private readonly HostFixture _banco;

        public ParametroECommerceServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ObterParametrosECommerceReturnsTheNamedParameterOfThePlatformAndRefusesAnUnknownName()
        {
            // Both rows share the internal name FRETE3700 but sit on platforms 38730 and 38731, so
            // the platform filter must keep only 3700.
            _banco.Executar("insert into parametro_ecommerce (id, rplataforma, nome, nomeinterno, tipo, rlistadeobjetos, informacaomu, ilimitado, geral) values " +
                            "(@p0, 38730, 'Frete gratis 3700', 'FRETE3700', 'S', 0, '', 0, 0), (@p1, 38731, 'Frete gratis 3701', 'FRETE3700', 'S', 0, '', 0, 0)", 3700, 3701);

            // The unknown name comes back in Error.UserMessage exactly as it was given.
            Assert.Equal("Parâmetro 'NADA3700' não existe!", HostFixture.Chamar<IParametroECommerceService>(s => s.ObterParametrosECommerce(
                new FiltroParametroECommerce { OidPlataforma = 38730, NomeInternoParametro = "NADA3700" }).Error.UserMessage));
            Assert.Equal("3700:Frete gratis 3700", HostFixture.Chamar<IParametroECommerceService>(s => string.Join(",", s.ObterParametrosECommerce(
                new FiltroParametroECommerce { OidPlataforma = 38730, NomeInternoParametro = "FRETE3700" }).Data.Select(p => p.Id + ":" + p.NomeParametro))));
        }
    }
}
