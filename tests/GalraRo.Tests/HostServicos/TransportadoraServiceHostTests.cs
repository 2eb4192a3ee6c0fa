using System.Linq;
using GalraRo.Transporte.Contratos;
using GalraRo.Transporte.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class TransportadoraServiceHostTests
    {
        private readonly HostFixture _banco;

        public TransportadoraServiceHostTests(HostFixture banco) => _banco = banco;

        // ObterTransportadoras runs T-SQL (FROM TABTRANFAT (NOLOCK)); the mapping of carriers is taken instead.
        [Fact]
        public void ObterMapeamentoTransportadoraECommercePrefersTheBranchMappingAndAnUnknownPlatformIsAnError()
        {
            _banco.Executar("insert into mapeamentointegrador (id, rintegrador, rdadoadicional, rfilial, valorintegrador, valorcorrespondente) " +
                            "values (@p0, 38729, 38805, @p1, @p2, @p3), (@p4, 38729, 38805, 7, @p5, @p6)", 7901, 7901, "Transp 7901", "T7901", 7902, "Geral 7902", "T7902");

            Assert.EndsWith(": Plataforma de integração ecommerce não definida para o OidPlataforma [1] informado.", HostFixture.Chamar<ITransportadoraService>(s =>
                s.ObterMapeamentoTransportadoraECommerce(new FiltrosMapeamentoTransportadoraECommerceaContract { OidPlataforma = 1 }).RowsCount.ToString()));
            Assert.Equal("T7901:Transp 7901", HostFixture.Chamar<ITransportadoraService>(s => string.Join(",",
                s.ObterMapeamentoTransportadoraECommerce(new FiltrosMapeamentoTransportadoraECommerceaContract { OidPlataforma = 38729, OidFilial = 7901 })
                    .Entities.Select(m => m.CodigoTransportadoraNoERP + ":" + m.NomeTransportadoraNoIntegrador))));
        }
    }
}
