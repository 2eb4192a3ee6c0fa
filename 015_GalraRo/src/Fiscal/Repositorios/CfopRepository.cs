/*
 * Persists Cfop entities only through the inherited generic repository base, adding no members of
 * its own.
 */
using GalraRo.Entidades.Fiscal;
using GalraRo.Repositorios.Fiscal;

namespace GalraRo.Fiscal.Repositorios
{
    public class CfopRepository : Spring.Data.NHibernate.RepositoryBase<Cfop>, ICfopRepository
    {

    }
}
