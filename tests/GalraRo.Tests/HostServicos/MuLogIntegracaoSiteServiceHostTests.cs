/*
 * Checks that the pending-protocol query returns only logs whose protocol is filled and still
 * PENDENTE, filtered by platform and object. It also checks that an unknown object in the filter
 * is refused.
 */
using System.Linq;
using GalraRo.Comum.Servicos;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using Xunit;

namespace GalraRo.Tests.HostServicos
{
    [Collection(nameof(HostCollection))]
    public class MuLogIntegracaoSiteServiceHostTests
    {
        private readonly HostFixture _banco;

        public MuLogIntegracaoSiteServiceHostTests(HostFixture banco) => _banco = banco;

        [Fact]
        public void ObterLogsIntegracaoComProtocoloPendenteListsOnlyPendingProtocolsAndRefusesAnUnknownObject()
        {
            // Three MARCA logs on platform 39779: C3650 is pending with a protocol, C3651 is
            // finished, and C3652 is pending with an empty protocol. Only C3650 should come back.
            _banco.Executar("insert into mulogintegracaosite (id, codigo, objeto, operacao, rplataforma, protocolo, statusprotocolo) values " +
                            "(@p0, 'C3650', 'MARCA', 'I', 39779, 'PR3650', 'PENDENTE'), (@p1, 'C3651', 'MARCA', 'I', 39779, 'PR3651', 'FINALIZADO'), " +
                            "(@p2, 'C3652', 'MARCA', 'I', 39779, '', 'PENDENTE')", 3650, 3651, 3652);

            // The filter with object CAMISA gives an error result whose message names the filter's
            // object.
            Assert.Equal("Objeto de integração ecommerce não definida para o filtro Objeto [CAMISA] informado.", HostFixture.Chamar<IMuLogIntegracaoSiteService>(s => s.ObterLogsIntegracaoComProtocoloPendente(
                new FiltroMuLogIntegracaoSiteContract { Objeto = "CAMISA" }).Error.UserMessage));
            Assert.Equal("C3650:PR3650", HostFixture.Chamar<IMuLogIntegracaoSiteService>(s => string.Join(",", s.ObterLogsIntegracaoComProtocoloPendente(
                new FiltroMuLogIntegracaoSiteContract { OidPlataforma = 39779, Objeto = "MARCA" }).Data.Entities.Select(l => l.Codigo + ":" + l.Protocolo))));
        }
    }
}
