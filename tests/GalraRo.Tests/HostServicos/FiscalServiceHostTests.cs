/*
 * Puts two fiscal classifications in CLAFISCCAD and checks that ListarClassificacoes, given a
 * description filter, returns only the matching one with its row count.
 */
using System.Linq;
using GalraRo.Fiscal.Contratos;
using GalraRo.Fiscal.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class FiscalServiceHostTests
    {
        private readonly HostFixture _banco;

        public FiscalServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListsTheFiscalClassificationsWhoseDescriptionHoldsTheFilter()
        {
            _banco.Executar("insert into clafisccad (cf, clasfiscal, descricao, percipi) values ('5401', '7318.15.00', 'Parafusos 5401 de aço', 5), ('5402', '7318.16.00', 'Porcas 5402', 5)");

            Assert.Equal("1: 5401 7318.15.00 Parafusos 5401 de aço", HostFixture.Chamar<IFiscalService>(s =>
            {
                // The filter is lower-case while the row reads "Parafusos", yet it matches;
                // "Porcas 5402" lacks the text and is left out, so RowsCount is 1.
                var pagina = s.ListarClassificacoes(new FiltrosListarClassificacoesFiscaisContract { Descricao = "parafusos 5401", NumeroPagina = 1, TamanhoPagina = 10 });
                return pagina.RowsCount + ": " + string.Join(",", pagina.Entities.Select(c => c.Codigo + " " + c.CodigoExibicao + " " + c.Descricao));
            }));
        }
    }
}
