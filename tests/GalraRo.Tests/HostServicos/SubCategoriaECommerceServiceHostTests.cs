/*
 * Checks that ISubCategoriaECommerceService.Salvar writes a new subcategory and turns away a
 * second one with the same code and platform. The failure is reported through the result's
 * HasError and Error.UserMessage, not as an exception.
 */
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class SubCategoriaECommerceServiceHostTests
    {
        private readonly HostFixture _banco;

        public SubCategoriaECommerceServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void SalvarInsertsTheSubCategoriaAndRefusesItsCodeOnTheSamePlatformAgain()
        {
            // HasError False means the first save went through; the row is then read back by
            // codigo and rplataforma.
            Assert.Equal("False", HostFixture.Chamar<ISubCategoriaECommerceService>(s => s.Salvar(new SubCategoriaECommerceContract
                { Codigo = 4131, Descricao = "SubCategoria 4131", OidPlataforma = 39215 }).HasError.ToString()));
            Assert.Equal("SubCategoria 4131", _banco.Executar("select nome from subcategoria_ecommerce where codigo = @p0 and rplataforma = @p1", 4131, 39215));

            Assert.Equal("True: Não foi possível inserir subcategoria! Motivo: Subcategoria já cadastrada para Código [4131] e OidPlataforma [39215] informados.",
                HostFixture.Chamar<ISubCategoriaECommerceService>(s =>
                {
                    // Same Codigo and OidPlataforma with another description: the duplicate is
                    // found by the pair, and the message names both values.
                    var r = s.Salvar(new SubCategoriaECommerceContract { Codigo = 4131, Descricao = "Outra", OidPlataforma = 39215 });
                    return r.HasError + ": " + r.Error.UserMessage;
                }));
        }
    }
}
