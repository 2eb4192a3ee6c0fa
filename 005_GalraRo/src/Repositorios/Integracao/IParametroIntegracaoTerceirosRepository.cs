/*
 * Repository contract for ParametroIntegracaoTerceiros entities, mapped to
 * ParametroIntegracaoTerceirosRepository, adding nothing to IRepositoryBase.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Repositorios.Integracao
{
    [ObjectMap("ParametroIntegracaoTerceirosRepository")]
    public interface IParametroIntegracaoTerceirosRepository : IRepositoryBase<ParametroIntegracaoTerceiros>
    {
    }
}
