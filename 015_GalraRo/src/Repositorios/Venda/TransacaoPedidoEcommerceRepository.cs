/*
 * Reads the e-commerce transaction records of an order through the NHibernate session and returns
 * every row whose order number matches.
 */
using GalraRo.Domain.Orcamento.Entities.Venda;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Repositorios.Venda
{
    public class TransacaoPedidoEcommerceRepository : RepositoryBase<TransacaoPedidoEcommerce>, ITransacaoPedidoEcommerceRepository
    {

        /// <summary>
        /// NHibernate's List returns an empty list, not null, when the order has no transactions.
        /// </summary>
        public IList<TransacaoPedidoEcommerce> BuscarPorPedido(int numeroPedido)
        {
            return Session.QueryOver<TransacaoPedidoEcommerce>()
                .Where(t => t.NumeroPedido == numeroPedido).List();
        }
    }
}
