/*
 * One test saves an e-commerce category through the service under a parent seeded in the table,
 * then checks the stored name and parent link with SQL. A second save names a parent id that has
 * no row, and the test checks the error the service returns.
 */
using GalraRo.Produto.Contratos;
using GalraRo.Produto.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class CategoriaECommerceServiceHostTests
    {
        private readonly HostFixture _banco;

        public CategoriaECommerceServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void SalvarInsertsTheCategoryUnderItsParentAndRefusesAnUnknownParent()
        {
            // Parent id 4101 on platform 38729, the same platform the contracts below give.
            _banco.Executar("insert into categoria_ecommerce (id, codigo, rplataforma, nome) values (@p0, @p1, @p2, @p3)", 4101, 4101, 38729, "Tintas");

            // HasError "False" means the save went through.
            Assert.Equal("False", HostFixture.Chamar<ICategoriaECommerceService>(s => s.Salvar(new CategoriaECommerceContract
                { Codigo = 4102, Descricao = "Esmaltes", OidPlataforma = 38729, IdCategoriaPai = 4101 }).HasError.ToString()));
            // rsuper holds the parent's id, 4101.
            Assert.Equal("Esmaltes/4101", _banco.Executar("select nome || '/' || rsuper from categoria_ecommerce where codigo = @p0", 4102));

            // 4199 has no row, so the save fails and the message quotes that id.
            Assert.Equal("True: Não foi possível inserir categoria! Motivo: Não foi encontrada 'Categoria Pai' para IdCategoriaPai [4199] informado.",
                HostFixture.Chamar<ICategoriaECommerceService>(s =>
                {
                    var r = s.Salvar(new CategoriaECommerceContract { Codigo = 4103, Descricao = "Vernizes", OidPlataforma = 38729, IdCategoriaPai = 4199 });
                    return r.HasError + ": " + r.Error.UserMessage;
                }));
        }
    }
}
