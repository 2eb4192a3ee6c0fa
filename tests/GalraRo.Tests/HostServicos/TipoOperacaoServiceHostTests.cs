using System.Linq;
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

        // The operation types under the mask, in the mask's order, described by their short code first when the
        // parameter TPO_POR_CODIGO_REDUZIDO is set.
        [Fact]
        public void ListarListsTheOperationTypesUnderTheMaskDescribedByTheirShortCode()
        {
            _banco.Parametro(83710, "TPO_POR_CODIGO_REDUZIDO", "S");
            _banco.Executar("insert into tpo_r (oid, codigo, nome, hierarquiamascara, hierarquianumero, aceitalancamento) values " +
                            "(@p0, '3902', 'VENDA BALCAO 3900', '3900.02', '3900.02', true), (@p1, '3901', 'VENDA 3900', '3900.01', '3900.01', true), " +
                            "(@p2, '3903', 'COMPRA 3900', '3901.01', '3901.01', true)", 3902, 3901, 3903);

            Assert.Equal("2: 3901 - VENDA 3900 - 3900.01, 3902 - VENDA BALCAO 3900 - 3900.02", HostFixture.Chamar<ITipoOperacaoService>(s =>
            {
                var pagina = s.Listar(new FiltroTpOContract { HierarquiaMascara = "3900.", NumeroPagina = 1, TamanhoPagina = 10 });
                return pagina.RowsCount + ": " + string.Join(", ", pagina.Entities.Select(t => t.Descricao));
            }));
        }

        // ListarPorAtributo looks for the attribute in the mask, number and code, and in capitals in the name, which the
        // database compares as SQL Server does, whatever the case.
        [Fact]
        public void ListarPorAtributoFindsTheNamesHoldingTheAttributeInAnyCase()
        {
            _banco.Executar("insert into tpo_r (oid, codigo, nome, hierarquiamascara, hierarquianumero, aceitalancamento) values " +
                            "(@p0, '38850', 'Venda balcao', '3.885.0', '3.885.0', true), (@p1, '38851', 'Compra', '3.885.1', '3.885.1', true)", 38850, 38851);

            Assert.Equal("Venda balcao", HostFixture.Chamar<ITipoOperacaoService>(s => string.Join(", ", s.ListarPorAtributo("venda").Where(t => t.Oid == 38850 || t.Oid == 38851).Select(t => t.Nome))));
        }
    }
}
