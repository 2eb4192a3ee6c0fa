/*
 * Binds Aplicativo to the shared RepositoryBase behavior and adds no queries.
 */
using GalraRo.Spring.Data.NHibernate;

using GalraRo.Repositorios.Seguranca;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios
{
    public class AplicativoRepository : RepositoryBase<Aplicativo>, IAplicativoRepository
    {
    }
}
