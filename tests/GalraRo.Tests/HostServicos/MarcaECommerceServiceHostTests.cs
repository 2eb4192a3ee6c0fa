/*
 * Checks that saving an e-commerce brand inserts it into MARCA_ECOMMERCE, and that a second save
 * with the same code on the same platform comes back as an error result rather than an exception.
 */
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class MarcaECommerceServiceHostTests
    {
        private readonly HostFixture _banco;

        public MarcaECommerceServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void SalvarInsertsTheMarcaAndRefusesItsCodeOnTheSamePlatformAgain()
        {
            Assert.Equal("False", HostFixture.Chamar<IMarcaECommerceService>(s => s.Salvar(new MarcaECommerceContract
                { Codigo = 4121, Descricao = "Marca 4121", OidPlataforma = 39215 }).HasError.ToString()));
            // Descricao is stored in NOME, and the row is found by code and by platform
            // (RPLATAFORMA).
            Assert.Equal("Marca 4121", _banco.Executar("select nome from marca_ecommerce where codigo = @p0 and rplataforma = @p1", 4121, 39215));

            Assert.Equal("True: Não foi possível inserir marca! Motivo: Marca já cadastrada para Código [4121] e OidPlataforma [39215] informados.",
                HostFixture.Chamar<IMarcaECommerceService>(s =>
                {
                    // Uses the same code 4121 and platform 39215 with another description;
                    // HasError is True and UserMessage names both keys.
                    var r = s.Salvar(new MarcaECommerceContract { Codigo = 4121, Descricao = "Outra", OidPlataforma = 39215 });
                    return r.HasError + ": " + r.Error.UserMessage;
                }));
        }
    }
}
