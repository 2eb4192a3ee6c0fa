/*
 * Third-party integration settings, each fetched by the pair of integration oid and internal name.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Repositorios.Integracao
{
    [ObjectMap("ParametrizacaoIntegracaoTerceirosRepository")]
    public interface IParametrizacaoIntegracaoTerceirosRepository : IRepositoryBase<ParametrizacaoIntegracaoTerceiros>
    {
        ParametrizacaoIntegracaoTerceiros Obter(int oidIntegracao, string nomeInterno);
    }
}
