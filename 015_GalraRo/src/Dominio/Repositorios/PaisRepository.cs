/*
 * Repository for Pais with no members of its own; all data access is inherited from
 * RepositoryBase.
 */
using Spring.Transaction.Interceptor;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using NHibernate.Transform;
using Newtonsoft.Json;
using GalraRo.Comum;
using NHibernate;

namespace GalraRo.Dominio.Repositorios
{
    public class PaisRepository : GalraRo.Spring.Data.NHibernate.RepositoryBase<Pais>, IPaisRepository
    {
    }
}
