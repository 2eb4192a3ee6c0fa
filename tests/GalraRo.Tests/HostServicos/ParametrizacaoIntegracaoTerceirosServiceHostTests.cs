/*
 * Checks that a third-party integrator's setting is found by the parameter's internal name. The
 * test seeds the integrator 6122 under 38601, a parameter TOKEN_6123 for it, and a value for that
 * parameter, then reads it back through the service.
 */
using GalraRo.Integracao.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ParametrizacaoIntegracaoTerceirosServiceHostTests
    {
        private readonly HostFixture _banco;

        public ParametrizacaoIntegracaoTerceirosServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void GivesTheIntegratorsSettingByTheParametersInternalName()
        {
            _banco.Executar("insert into descendencia (oid, rsuper, rsub) values (@p0, 38601, @p1)", 6121, 6122);
            _banco.Executar("insert into parametro_integracaoterc (id, rintegrador, nome, nomeinterno, tipo, rlistadeobjetos, informacaomu) values (@p0, @p1, 'Token', 'TOKEN_6123', 'T', 0, 'N')", 6123, 6122);
            _banco.Executar("insert into parametrizacao_integracaoterc (id, rintegrador, valor, rparametro) values (@p0, @p1, ' abc ', @p2)", 6124, 6122, 6123);

            // The name is given padded and in lowercase and is still found. The stored ' abc '
            // comes back as ABC, trimmed and uppercased.
            Assert.Equal("6124:6123:ABC", HostFixture.Chamar<IParametrizacaoIntegracaoTerceirosService>(s =>
                s.Obter(6122, " token_6123 ") is var p ? $"{p.Id}:{p.IdParametro}:{p.Valor}" : null));
            // An unknown name fails with DomainLayerException, and the message shows the name
            // uppercased.
            Assert.Equal("DomainLayerException: Parametro de Integração de Terceiros [NAO_HA] não existe - ParametrizacaoIntegracaoTerceiros",
                HostFixture.Chamar<IParametrizacaoIntegracaoTerceirosService>(s => s.Obter(6122, "nao_ha").Valor));
        }
    }
}
