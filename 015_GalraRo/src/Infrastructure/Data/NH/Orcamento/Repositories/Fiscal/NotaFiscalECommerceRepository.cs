/*
 * Queries NotaFiscalECommerce entities with QueryOver on the base session. Both lookups filter on
 * the order number: one returns every match, and the other also filters on NumeroOrdem and returns
 * at most one.
 */
using System.Collections.Generic;
using GalraRo.Domain.Orcamento.Entities.Fiscal.NotaFiscal;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal;
using GalraRo.Spring.Data.NHibernate;



namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Fiscal
{
    public class NotaFiscalECommerceRepository : RepositoryBase<NotaFiscalECommerce>, INotaFiscalECommerceRepository
    {
        public IList<NotaFiscalECommerce> ListarNotasPorNumeroPedido(int numeroPedido)
        {
            NotaFiscalECommerce notaEcommerce = null;

            var notasEcommerce = this.Session.QueryOver(() => notaEcommerce)
                .Where(() => notaEcommerce.NumeroPedido == numeroPedido)
                .List();

            return notasEcommerce;
        }

        /// <summary>
        /// Take(1) limits the query to one row, so SingleOrDefault does not throw when several rows
        /// share the pair, though which row comes back is not ordered. It returns null when none
        /// match.
        /// </summary>
        public NotaFiscalECommerce ObterPorNumeroPedidoENumeroOrdem(int numeroPedido, int numeroOrdem)
        {
            NotaFiscalECommerce notaEcommerce = null;

            var notaFtskEcommerce = this.Session.QueryOver(() => notaEcommerce)
                .Where(() => notaEcommerce.NumeroPedido == numeroPedido)
                .Where(() => notaEcommerce.NumeroOrdem == numeroOrdem)
                .Take(1)
                .SingleOrDefault();

            return notaFtskEcommerce;
        }
    }
}
