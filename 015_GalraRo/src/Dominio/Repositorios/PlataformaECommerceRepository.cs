/*
 * Gives PlataformaECommerce persistence only through the inherited RepositoryBase operations and
 * its interface, adding no members.
 */
using System.Linq.Expressions;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;

using Spring.Transaction.Interceptor;
using NHibernate.Criterion;
using NHibernate.Transform;
using GalraRo.Domain.Orcamento.Contracts.Integracao;

namespace GalraRo.Dominio.Repositorios
{
    public class PlataformaECommerceRepository : RepositoryBase<PlataformaECommerce>, IPlataformaECommerceRepository
    {
        
    }
}
