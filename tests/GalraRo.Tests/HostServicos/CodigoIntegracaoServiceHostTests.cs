/*
 * Checks the integration code listing end to end. A code definition in DADOADICIONAL and one value
 * for it in ADITIVO are seeded, then ICodigoIntegracaoService.Listar is called through
 * HostFixture.Chamar with the definition's type and integration, and the result is flattened into
 * one string. A second call without the type shows the refusal returned as exception type and
 * message.
 */
using System.Linq;
using GalraRo.Integracao.Contratos;
using GalraRo.Integracao.Servicos;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class CodigoIntegracaoServiceHostTests
    {
        private readonly HostFixture _banco;

        public CodigoIntegracaoServiceHostTests(HostFixture banco) => _banco = banco;

        // A code definition: additional data of type WmsCodigoIntegracao (38588) for the Roteirizador integration (39733),
        // unique (1) with at most one value; definitions of integration codes have oids above 100000.
        [Fact]
        public void ListsThePartnerCodesOfAnIntegrationsCodeDefinition()
        {
            // In the definition row, ritem is the integration and rtipo the data type, the two
            // values the filter below names.
            _banco.Executar("insert into dadoadicional (oid, valor, ritem, rtipo, restricao, maximo) values (@p0, 'Código roteirizador', 39733, 38588, 1, 1)", 106161);
            // Records the value RT-6161 for item 6162 under definition 106161. Listar returns this
            // row's oid, item and text.
            _banco.Executar("insert into aditivo (oid, svalor, ritem, rdefinicao) values (@p0, 'RT-6161', @p1, @p2)", 6161, 6162, 106161);

            Assert.Equal("6161:6162:RT-6161", HostFixture.Chamar<ICodigoIntegracaoService>(s => string.Join(",", s.Listar(new FiltroCodigoIntegracaoContract
            {
                TipoDadoAdicionalIntegracao = 38588, TipoIntegracao = 39733, NumeroPagina = 1, TamanhoPagina = 10
            }).Entities.Select(c => $"{c.Codigo}:{c.OidItem}:{c.ValorTexto}"))));
            // Leaving TipoDadoAdicionalIntegracao out makes the listing fail with a
            // DomainLayerException. RowsCount is read only to reach the call.
            Assert.Equal("DomainLayerException: Tipo dado adicional integração não informado.", HostFixture.Chamar<ICodigoIntegracaoService>(s =>
                s.Listar(new FiltroCodigoIntegracaoContract { NumeroPagina = 1, TamanhoPagina = 10 }).RowsCount.ToString()));
        }
    }
}
