/*
 * Gives MuLogIntegracaoPedido persistence entirely through the inherited RepositoryBase operations
 * and the IMuLogIntegracaoPedidoRepository contract; the class body is empty.
 */
using NH = NHibernate;
using NHibernate.Linq;
using NHibernate.Criterion;


using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Domain.Orcamento.Entities.Comum;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum;

using GalraRo.Spring.Data.NHibernate;

using Spring.Transaction.Interceptor;
using GalraRo.Data.Pagging;


namespace GalraRo.Dominio.Repositorios
{
    public class MuLogIntegracaoPedidoRepository : RepositoryBase<MuLogIntegracaoPedido>, IMuLogIntegracaoPedidoRepository
    {
       
    }
}
