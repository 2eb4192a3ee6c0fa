using GalraRo.Produto.Contratos;
using GalraRo.Produto.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class DepartamentoECommerceServiceHostTests
    {
        private readonly HostFixture _banco;

        public DepartamentoECommerceServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void SalvarInsertsTheDepartamentoAndRefusesItsCodeOnTheSamePlatformAgain()
        {
            Assert.Equal("False", HostFixture.Chamar<IDepartamentoECommerceService>(s => s.Salvar(new DepartamentoECommerceContract
                { Codigo = 4111, Descricao = "Departamento 4111", OidPlataforma = 39215 }).HasError.ToString()));
            Assert.Equal("Departamento 4111", _banco.Executar("select nome from departamento_ecommerce where codigo = @p0 and rplataforma = @p1", 4111, 39215));

            Assert.Equal("True: Não foi possível inserir departamento! Motivo: Departamento já cadastrada para Código [4111] e OidPlataforma [39215] informados.",
                HostFixture.Chamar<IDepartamentoECommerceService>(s =>
                {
                    var r = s.Salvar(new DepartamentoECommerceContract { Codigo = 4111, Descricao = "Outra", OidPlataforma = 39215 });
                    return r.HasError + ": " + r.Error.UserMessage;
                }));
        }
    }
}
