using GalraRo.Comum.Servicos;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class TipoOperacaoServiceHostTests
    {
        private readonly HostFixture _banco;

        public TipoOperacaoServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        // With rows under the mask, Listar reads a parameter (T-SQL, see README): only the mask matching none is run here.
        public void ListarOfAMaskMatchingNoOperationTypeIsNotFound()
        {
            _banco.Executar("insert into tpo_r (oid, codigo, nome, hierarquiamascara, hierarquianumero, aceitalancamento) values " +
                            "(@p0, '3902', 'VENDA BALCAO 3900', '3900.02', '3900.02', true), (@p1, '3901', 'VENDA 3900', '3900.01', '3900.01', true), " +
                            "(@p2, '3903', 'COMPRA 3900', '3901.01', '3901.01', true)", 3902, 3901, 3903);

            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", HostFixture.Chamar<ITipoOperacaoService>(s => s.Listar(
                new FiltroTpOContract { HierarquiaMascara = "3999.", NumeroPagina = 1, TamanhoPagina = 10 }).RowsCount.ToString()));
        }
    }
}
