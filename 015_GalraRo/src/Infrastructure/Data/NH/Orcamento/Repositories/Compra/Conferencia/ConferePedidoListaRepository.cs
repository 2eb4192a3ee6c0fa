/*
 * Fetches one fulfilment-check list entry by list number, order note and product code through the
 * inherited NHibernate session. It applies the same rule as the item lookups: a stored purchase
 * order of 0 matches any order number given.
 */
using GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia;

using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Compra.Conferencia
{
    public class ConferePedidoListaRepository : RepositoryBase<ConferePedidoLista>, IConferePedidoListaRepository
    {
        /// <summary>
        /// Obter o registro de item de lista de conferencia  
        /// </summary>
        /// <param name="mumeroLista"></param>
        /// <param name="numeroOrdemNota"></param>
        /// <param name="codigoProduto"></param>
        /// <param name="numeroPedidoCompra"></param>
        /// <returns></returns>
        public ConferePedidoLista Obter(int mumeroLista, int numeroOrdemNota, string codigoProduto, int numeroPedidoCompra)
        {
            // With purchase order number 15, rows with NumeroPedido 0 or 15 both qualify; if both
            // exist, SingleOrDefault throws instead of choosing one.
            var pedido = Session.QueryOver<ConferePedidoLista>()
                .Where(x => x.NumeroLista == mumeroLista)
                .Where(x => x.NumeroOrdemNota == numeroOrdemNota)
                .Where(x => x.CodigoProduto == codigoProduto)
                .Where(x => x.NumeroPedido == 0 || x.NumeroPedido == numeroPedidoCompra)
                .SingleOrDefault();
            return pedido;
        }
    }
}
