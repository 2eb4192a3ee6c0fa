/*
 * Checks that listing freight modes gives each mode's description prefixed with its SEFAZ code.
 */
using System.Linq;
using GalraRo.Transporte.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class ModalidadeFreteServiceHostTests
    {
        private readonly HostFixture _banco;

        public ModalidadeFreteServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListarModalidadesFreteGivesTheSefazCodeBeforeTheDescription()
        {
            // Mode 7801 has SEFAZ code 9 and description 'Sem frete', so Descricao comes back as
            // '9-Sem frete'. The list is filtered to 7801 to leave other rows out.
            _banco.Executar("insert into modalidadefrete (id, codigo, codigosefaz, descricao) values (@p0, @p1, @p2, @p3)", 7801, 7801, 9, "Sem frete");

            Assert.Equal("7801:9-Sem frete", HostFixture.Chamar<IModalidadeFreteService>(s =>
                string.Join(",", s.ListarModalidadesFrete().Where(m => m.Codigo == 7801).Select(m => m.Codigo + ":" + m.Descricao))));
        }
    }
}
