/*
 * Reads installments of sales orders. BuscarPorPedido returns every ParcelaPedidoVenda with the
 * given order number. ObterMaiorItem returns the highest Item across all installments, or 0 when
 * there are none.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Venda;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Linq;
using Spring.Transaction.Interceptor;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Venda
{
    public class ParcelaPedidoVendaRepository : RepositoryBase<Domain.Orcamento.Entities.Venda.ParcelaPedidoVenda>, IParcelaPedidoVendaRepository
    {
        public IList<Domain.Orcamento.Entities.Venda.ParcelaPedidoVenda> BuscarPorPedido(int numeroPedido)
        {
            var parcelas = Session.QueryOver<Domain.Orcamento.Entities.Venda.ParcelaPedidoVenda>()
                                  .Where(p => p.NumeroPedido == numeroPedido)
                                  .List();
            return parcelas;
        }

        /// <summary>
        /// The Spring transaction attribute runs this method at ReadUncommitted, so the Max query
        /// can also see rows that other transactions have not committed.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public int ObterMaiorItem()
        {
            // Flushing first sends this session's pending inserts and updates to the database, so
            // items not yet saved are included in the Max query.
            Session.Flush();
            // Casting Item to int? lets Max yield null on an empty table instead of failing, and
            // ?? turns that null into 0. With items 1, 2 and 5 the result is 5; with no rows it is
            // 0.
            return Session.Query<ParcelaPedidoVenda>().Max(x => (int?)x.Item) ?? 0;
        }
    }
}
