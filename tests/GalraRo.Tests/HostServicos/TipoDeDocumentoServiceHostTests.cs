/*
 * Checks ITipoDeDocumentoService.Obter on two document types under parent 2331 whose
 * campoobrigatorio values differ only in the third character.
 */
using System.Linq;
using GalraRo.Financeiro.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class TipoDeDocumentoServiceHostTests
    {
        private readonly HostFixture _banco;

        public TipoDeDocumentoServiceHostTests(HostFixture banco) => _banco = banco;

        // Document types under TipoDePagamentoRecebimento (2331); only CAMPOOBRIGATORIO "__1%" is used in sales.
        [Fact]
        public void ListsTheDocumentTypesOfAParentTypeThatAreUsedInSales()
        {
            // Each categoria_r row and its tipodedocumento row share one oid.
            _banco.Executar("insert into categoria_r (oid, nome, rsuper) values (@p0, 'Boleto 5101', 2331), (@p1, 'Cheque 5102', 2331)", 5101, 5102);
            _banco.Executar("insert into tipodedocumento (oid, rfontedovalor, rtratamento, campoobrigatorio) values (@p0, 0, 0, '001'), (@p1, 0, 0, '000')", 5101, 5102);

            // With the flag true only 5101 comes back, because '001' matches '__1%' on its third
            // character and '000' does not; with false both are listed.
            Assert.Equal("5101", HostFixture.Chamar<ITipoDeDocumentoService>(s => string.Join(",", s.Obter(2331, true).Select(t => t.Codigo))));
            Assert.Equal("5101,5102", HostFixture.Chamar<ITipoDeDocumentoService>(s => string.Join(",", s.Obter(2331, false).Select(t => t.Codigo))));
            // 5199 is not an accepted parent, so Obter throws DomainLayerException, which Chamar's
            // text shows in place of Count.
            Assert.Equal("DomainLayerException: Parâmero de tipo de documento inválido [5199]", HostFixture.Chamar<ITipoDeDocumentoService>(s => s.Obter(5199, true).Count.ToString()));
        }
    }
}
