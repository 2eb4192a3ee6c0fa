/*
 * Queries routing-control records per order item with QueryOver. Obter adds optional filters to
 * one query, orders it by order number and shipment, and passes it with the page request to the
 * Page extension. The other methods fetch a single record or a full list by order, shipment, item
 * or routing manifest id.
 */
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using NHibernate.Criterion;
using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;
using System;
using GalraRo.Repositorios.Integracao;

namespace GalraRo.Integracao.Repositorios
{
    using Spring.Data.NHibernate;
    using GalraRo;

    public class ControleRoteirizadorPedidoRepository : RepositoryBase<ControleRoteirizadorPedido>, IControleRoteirizadorPedidoRepository
    {
        /// <summary>
        /// Each numeric filter is added only when its argument is non-null and positive, and each
        /// date bound only when non-null. Passing all nulls therefore pages over every record.
        /// </summary>
        public PageMessage<ControleRoteirizadorPedido> Obter(int? numeroPedido, int? remessa, int? idItemPedido, int? oidStatus,
                                                          DateTime? dataInicial, DateTime? dataFinal, int numeroPagina, int tamanhoPagina)
        {
            ControleRoteirizadorPedido controleRoteirizadorPedidoAlias = null;
            var consulta = Session.QueryOver(() => controleRoteirizadorPedidoAlias);

            // QueryOver's Where adds the restriction to the same query object, so the result need
            // not be reassigned.
            if (numeroPedido != null && numeroPedido > 0)
                consulta.Where(() => controleRoteirizadorPedidoAlias.NumeroPedido == numeroPedido);

            if (remessa != null && remessa > 0)
                consulta.Where(() => controleRoteirizadorPedidoAlias.Remessa == remessa);

            if (idItemPedido != null && idItemPedido > 0)
                consulta.Where(() => controleRoteirizadorPedidoAlias.IdItemPedido == idItemPedido);

            if (oidStatus != null && oidStatus > 0)
                consulta.Where(() => controleRoteirizadorPedidoAlias.OidStatus == oidStatus);

            // dataInicial goes through GetWithoutTime and dataFinal through ToLastDayTime before
            // being compared with CriadoEm, and both bounds are inclusive.
            if (dataInicial != null)
                consulta.Where(() => controleRoteirizadorPedidoAlias.CriadoEm >= dataInicial.Value.GetWithoutTime());

            if (dataFinal != null)
                consulta.Where(() => controleRoteirizadorPedidoAlias.CriadoEm <= dataFinal.Value.ToLastDayTime());

            // A fixed order gives the pages a defined sequence, and records with the same order
            // number are ordered by shipment.
            consulta.OrderByAlias(() => controleRoteirizadorPedidoAlias.NumeroPedido).Asc()
                    .ThenBy(() => controleRoteirizadorPedidoAlias.Remessa).Asc();

            // Carries the requested page number and size; Page returns the matching slice wrapped
            // in a PageMessage.
            PageMessage pageMessage = new PageMessage() { ActualPage = numeroPagina, PageSize = tamanhoPagina };
            return consulta.Page<ControleRoteirizadorPedido>(pageMessage);
        }

        /// <summary>
        /// Returns the first record that matches both the order number and the order item, or null
        /// when none exists.
        /// </summary>
        public ControleRoteirizadorPedido ObterPorPedidoItem(int numeroPedido, int idItemPedido)
        {
            ControleRoteirizadorPedido controleRoteirizadorPedidoAlias = null;
            var consulta = Session.QueryOver(() => controleRoteirizadorPedidoAlias)
                          .Where(() => controleRoteirizadorPedidoAlias.NumeroPedido == numeroPedido)
                          .Where(() => controleRoteirizadorPedidoAlias.IdItemPedido == Convert.ToInt32(idItemPedido))
                          .Take(1)
                          .SingleOrDefault();
            return consulta;
        }

        /// <summary>
        /// Returns the first match on order, shipment and routing manifest id together, or null.
        /// </summary>
        public ControleRoteirizadorPedido ObterPorPedidoRemessaRomaneio(int numeroPedido, int remessa, int numeroRomaneioRoteirizador)
        {
            ControleRoteirizadorPedido controleRoteirizadorPedidoAlias = null;
            var consulta = Session.QueryOver(() => controleRoteirizadorPedidoAlias)
                            .Where(() => controleRoteirizadorPedidoAlias.NumeroPedido == numeroPedido)
                            .Where(() => controleRoteirizadorPedidoAlias.Remessa == remessa)
                            .Where(() => controleRoteirizadorPedidoAlias.IdRomaneioRoteirizador == numeroRomaneioRoteirizador)
                            .Take(1)
                            .SingleOrDefault();
            return consulta;
        }

        /// <summary>
        /// Without a shipment, every record of the order is returned. Unlike in Obter, a shipment
        /// of zero is still applied as a filter.
        /// </summary>
        public IList<ControleRoteirizadorPedido> ObterListaPorPedidoRemessa(int numeroPedido, int? remessa = null)
        {
            ControleRoteirizadorPedido controleRoteirizadorPedidoAlias = null;
            var consulta = Session.QueryOver(() => controleRoteirizadorPedidoAlias)
                            .Where(() => controleRoteirizadorPedidoAlias.NumeroPedido == numeroPedido);

            if (remessa != null)
                consulta.Where(() => controleRoteirizadorPedidoAlias.Remessa == remessa);

            return consulta.List();
        }

        /// <summary>
        /// Returns every record tied to the routing manifest id, or an empty list when none exist.
        /// </summary>
        public IList<ControleRoteirizadorPedido> ObterListaPorIdRomaneioRoteirizador(int idRomaneioRoteirizador)
        {
            ControleRoteirizadorPedido controleRoteirizadorPedidoAlias = null;
            var consulta = Session.QueryOver(() => controleRoteirizadorPedidoAlias)
                            .Where(() => controleRoteirizadorPedidoAlias.IdRomaneioRoteirizador == idRomaneioRoteirizador);
            return consulta.List();
        }
    }
}
