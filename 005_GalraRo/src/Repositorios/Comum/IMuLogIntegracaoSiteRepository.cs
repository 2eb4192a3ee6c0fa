/*
 * Defines site-integration log access, returning one PageMessage page of logs with a pending
 * protocol, filtered by FiltroMuLogIntegracaoSiteContract.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("MuLogIntegracaoSiteRepository")]
    public interface IMuLogIntegracaoSiteRepository : IRepositoryBase<MuLogIntegracaoSite>
    {
        PageMessage<MuLogIntegracaoSite> ObterLogsIntegracaoComProtocoloPendente(FiltroMuLogIntegracaoSiteContract filtros);
    }
}
