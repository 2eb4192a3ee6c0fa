using System.Linq;
using GalraRo.Comum.Servicos;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    // A platform is read by its code with the codes of its pickup and transfer branches (PlataformaECommerceMap's
    // formulas, SELECT TOP 1 on FILIALCAD) and its markets, which load with it (MercadoECommerceMap's formulas).
    [Collection(nameof(HostCollection))]
    public class PlataformaECommerceServiceHostTests
    {
        private readonly HostFixture _banco;

        public PlataformaECommerceServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ObterConfiguracaoPlataformaECommerceGivesThePlatformWithItsBranchCodesAndMarkets()
        {
            _banco.Executar("insert into filialcad (oid, filial, nome) values (@p0, 'R861', 'Retirada'), (@p1, 'T861', 'Transferência')", 86101, 86102);
            _banco.Executar("insert into plataforma_ecommerce (oid, integraprodutos, desativado, rfilialretirada, rfilialtransferencia) values (@p0, true, false, @p1, @p2)", 39598, 86101, 86102);
            _banco.Executar("insert into mercado_ecommerce (id, codigo, nome, rplataforma, rfilialretirada) values (@p0, 'M861', 'Mercado 861', @p1, @p2)", 86103, 39598, 86102);

            Assert.Equal("39598:R861:T861:M861 Mercado 861 T861", HostFixture.Chamar<IPlataformaECommerceService>(s =>
            {
                var r = s.ObterConfiguracaoPlataformaECommerce(new FiltroConfiguracaoPlataformaECommerceContract { OidPlataforma = 39598 });
                var p = r.HasError ? null : r.Data.Single();
                return p == null ? r.Error.UserMessage : $"{p.Oid}:{p.CodigoFilialRetirada}:{p.CodigoFilialTransferencia}:" +
                    string.Join(",", p.MercadosECommerce.Select(m => $"{m.CodigoMercadoIntegrador} {m.NomeMercadoIntegrador} {m.CodigoFilialRetirada}"));
            }));
        }
    }
}
