/*
 * Gives MuLogEstoqueArmazem persistence only through the inherited RepositoryBase operations and
 * its interface, declaring nothing further.
 */
using NH = NHibernate;
using NHibernate.Linq;
using NHibernate.Criterion;


using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;

using GalraRo.Spring.Data.NHibernate;

using Spring.Transaction.Interceptor;

namespace GalraRo.Dominio.Repositorios
{
    public class MuLogEstoqueArmazemRepository : RepositoryBase<MuLogEstoqueArmazem>, IMuLogEstoqueArmazemRepository
    {
    }
}
