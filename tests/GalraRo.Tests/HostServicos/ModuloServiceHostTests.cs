/*
 * Checks the module service: the actions of an unknown feature give an error, and Listar returns
 * the modules ordered by description.
 */
using System.Linq;
using GalraRo.Seguranca.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ModuloServiceHostTests
    {
        private readonly HostFixture _banco;

        public ModuloServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListarGivesTheModulesByDescriptionAndAnUnknownFeatureIsAnError()
        {
            // Only the end of the message is checked, because the part before ': ' is the
            // exception's type.
            Assert.EndsWith(": Funcionalidade 7599 não encontrada.", HostFixture.Chamar<IModuloService>(s => s.ListarAcoesPorFuncionalidade(7599).Count.ToString()));

            _banco.Executar("insert into web.\"Modulo\" (codigo, nome, nomeapresentacao, descricao) values (@p0, @p1, @p1, @p2), (@p3, @p4, @p4, @p5)",
                7501, "vendas7501", "Vendas 7501", 7502, "compras7502", "Compras 7502");

            // 'Compras 7502' sorts before 'Vendas 7501', so 7502 comes first despite its higher
            // code. Codigo / 100 == 75 keeps only this test's two modules.
            Assert.Equal("7502:compras7502,7501:vendas7501", HostFixture.Chamar<IModuloService>(s =>
                string.Join(",", s.Listar().Where(m => m.Codigo / 100 == 75).Select(m => m.Codigo + ":" + m.Nome))));
        }
    }
}
