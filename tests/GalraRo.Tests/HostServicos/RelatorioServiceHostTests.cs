/*
 * Checks ListarTemplates through the hosted IRelatorioService: a code with no template row fails,
 * then a row inserted straight into web.templaterelatorio comes back with its code, description
 * and active flag.
 */
using System.Linq;
using GalraRo.Comum.Contratos.Relatorio;
using GalraRo.Comum.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class RelatorioServiceHostTests
    {
        private readonly HostFixture _banco;

        public RelatorioServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ListarTemplatesReturnsTheTemplateOfTheCodeAndAnUnknownCodeIsNotFound()
        {
            // Code 3851 has no row, so the call throws, and the test expects Chamar to give the
            // exception's type and message in place of RowsCount.
            Assert.Equal("RegisterNotFoundException: Registro não encontrado.", HostFixture.Chamar<IRelatorioService>(s => s.ListarTemplates(
                new FiltrosListarTemplateRelatorioContract { Codigo = 3851, NumeroPagina = 1, TamanhoPagina = 10 }).RowsCount.ToString()));
            // web is one schema for all the tests' schemas (SchemaExport makes its tables anew): the rows go in once the host is up.
            _banco.Executar("insert into web.templaterelatorio (codigo, descricao, ativo) values (@p0, 'Orcamento 3850', true)", 3850);
            // Only code 3850's row exists, so the joined list holds a single entry.
            Assert.Equal("3850:Orcamento 3850:True", HostFixture.Chamar<IRelatorioService>(s => string.Join(",", s.ListarTemplates(
                new FiltrosListarTemplateRelatorioContract { Codigo = 3850, NumeroPagina = 1, TamanhoPagina = 10 }).Entities.Select(t => t.Codigo + ":" + t.Descricao + ":" + t.Ativo))));
        }
    }
}
