/*
 * Builds a purchase-order fulfilment query from optional filters and runs it inside a read-only,
 * read-uncommitted transaction. Each argument adds a restriction only when it carries a usable
 * value. The purchase order number is the exception: without a usable value it is still
 * restricted, to numbers above 7.
 */
using GalraRo.Core.Exceptions;

using GalraRo.Domain.Orcamento.Entities.Compra;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra;

using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using Spring.Transaction.Interceptor;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Compra
{
    public class AtendePedidoCompraRepository : RepositoryBase<AtendePedidoCompra>, IAtendePedidoCompraRepository
    {
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<AtendePedidoCompra> Obter(int numeroOrdemNota, string itemNota, int numeroPedidoCompra, string codigoProduto)
        {

            var query = Session.QueryOver<AtendePedidoCompra>();
            // Only positive numbers other than 7 filter by order note; 0, negative values and 7
            // leave that column unrestricted.
            if (numeroOrdemNota > 0 && numeroOrdemNota != 7)
                query.Where(q => q.NumeroOrdemNota == numeroOrdemNota);

            if (!string.IsNullOrEmpty(itemNota))
                query.Where(q => q.ItemNota == itemNota);

            // For 0, a negative value or 7, the else branch still applies NumeroPedidoCompra > 7,
            // so no call returns rows numbered 7 or below.
            if (numeroPedidoCompra > 0 && numeroPedidoCompra != 7)
                query.Where(q => q.NumeroPedidoCompra == numeroPedidoCompra);
            else
                query.Where(q => q.NumeroPedidoCompra > 7);

            if (!string.IsNullOrEmpty(codigoProduto))
                query.Where(q => q.CodigoProduto == codigoProduto);

            // ReadOnly loads the entities as read-only, so changes made to them are not written
            // back when the session flushes.
            var retorno =query.ReadOnly().List();
            return retorno;
        }        
    }
}
