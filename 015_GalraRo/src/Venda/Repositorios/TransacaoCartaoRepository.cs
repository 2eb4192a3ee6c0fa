/*
 * Finds the card transactions for an order's payment installments in two queries. The first gets
 * the Item value of every ParcelaPedidoVenda with the given order number. The second gets every
 * TransacaoCartao whose OIDItemParcelaVenda is among those values. Both queries only read; nothing
 * is modified.
 */
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Venda.Repositorios
{
    public class TransacaoCartaoRepository : RepositoryBase<TransacaoCartao>, ITransacaoCartaoRepository
    {
        public IList<TransacaoCartao> CancelarItemParcelaPedidoVenda(int numeroPedido)
        {
            TransacaoCartao TransacaoCartaoAlias = null;

            Domain.Orcamento.Entities.Venda.ParcelaPedidoVenda ParcelaPedidoVendaAlias = null;

            var itensParcelaPedidoVenda = Session.QueryOver(() => ParcelaPedidoVendaAlias)
                .Where(() => ParcelaPedidoVendaAlias.NumeroPedido == numeroPedido)
                .Select(x => ParcelaPedidoVendaAlias.Item)
                .List<int>();

            // Returns an empty list early when the order has no installments, which also avoids
            // running an IN query with an empty list.
            if (itensParcelaPedidoVenda == null || itensParcelaPedidoVenda.Count <= 0)
            {
                return new List<TransacaoCartao>();
            }

            var query = Session.QueryOver(() => TransacaoCartaoAlias)
                .WhereRestrictionOn(() => TransacaoCartaoAlias.OIDItemParcelaVenda)
                .IsInG(itensParcelaPedidoVenda);

            return query.List();
        }
    }
}
