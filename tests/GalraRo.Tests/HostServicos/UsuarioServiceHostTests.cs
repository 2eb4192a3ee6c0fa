using GalraRo.Seguranca.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class UsuarioServiceHostTests
    {
        private readonly HostFixture _banco;

        public UsuarioServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ObterTamanhoFonteGridGivesTheUsersFontSizeAndAGridWithoutNameIsAnError()
        {
            Assert.EndsWith(": Nome do grid não foi informado", HostFixture.Chamar<IUsuarioService>(s => s.ObterTamanhoFonteGrid(7601, "", "orcamento").ToString()));

            _banco.Executar("insert into web.\"Grid\" (codigo, nome, modulo) values (@p0, @p1, @p2)", 7601, "gridItens7601", "orcamento");
            _banco.Executar("insert into web.usuariogrid (id, codigogrid, codigousuario, tamanhofonte) values (@p0, @p1, @p2, @p3)", 7601, 7601, 7601, (short)16);

            Assert.Equal("16", HostFixture.Chamar<IUsuarioService>(s => s.ObterTamanhoFonteGrid(7601, "gridItens7601", "").ToString()));
        }
    }
}
