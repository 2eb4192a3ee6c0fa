/*
 * Declares the authorized-item repository; its body is empty, so it has only the members it
 * inherits from the generic NHibernate repository base.
 */
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using Spring.Transaction.Interceptor;

namespace GalraRo.Dominio.Repositorios
{
    public class ItemAutorizadoRepository : RepositoryBase<ItemAutorizado>, IItemAutorizadoRepository
    {

    }
}
