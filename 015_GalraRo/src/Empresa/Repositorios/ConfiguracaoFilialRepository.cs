/*
 * Serves ConfiguracaoFilial through IConfiguracaoFilialRepository using only members inherited
 * from RepositoryBase.
 */
using GalraRo.Entidades.Empresa;
using GalraRo.Repositorios.Empresa;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Empresa.Repositorios
{
    public class ConfiguracaoFilialRepository : RepositoryBase<ConfiguracaoFilial>, IConfiguracaoFilialRepository
    {
    }
}
