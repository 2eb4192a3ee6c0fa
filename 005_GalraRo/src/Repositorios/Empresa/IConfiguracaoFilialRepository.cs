/*
 * Repository contract for ConfiguracaoFilial entities, mapped to ConfiguracaoFilialRepository,
 * base operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Empresa;

namespace GalraRo.Repositorios.Empresa
{
    [ObjectMap("ConfiguracaoFilialRepository")]
    public interface IConfiguracaoFilialRepository : IRepositoryBase<ConfiguracaoFilial>
    {
    }
}
