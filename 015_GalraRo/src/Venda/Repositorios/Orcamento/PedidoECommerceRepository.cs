/*
 * Queries e-commerce order records through the NHibernate session. One method builds a paged
 * QueryOver whose filters are added only when set. The other runs a raw SQL query for a platform's
 * orders that have no closing date. That query maps column aliases onto contract objects,
 * including counts of total and invoiced items.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Data.Pagging;
using GalraRo.Data.NHibernate.Transform;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Repositorios.Venda.Orcamento;
using NHibernate;

namespace GalraRo.Venda.Repositorios.Orcamento
{
  public class PedidoECommerceRepository : RepositoryBase<PedidoECommerce>, IPedidoECommerceRepository
  {
    public PageMessage<PedidoECommerce> ObterPedidoECommerce(FiltroPedidoECommerceContract filtros)
    {
      // Serves only as the alias inside the query expressions and is never assigned.
      PedidoECommerce controlePedidoAlias = null;

      var query = Session.QueryOver<PedidoECommerce>(() => controlePedidoAlias);
      // A filter is skipped when its id is zero or below or its number is null or empty; with no
      // filters set, every order is paged.
      if (filtros.OidPlataforma > 0)
        query.Where(() => controlePedidoAlias.OidPlataforma == filtros.OidPlataforma);

      if (!string.IsNullOrEmpty(filtros.NumeroPedidoIntegrador))
        query.Where(() => controlePedidoAlias.NumeroPedidoIntegrador == filtros.NumeroPedidoIntegrador);

      if (filtros.NumeroPedidoErp > 0)
        query.Where(() => controlePedidoAlias.NumeroPedidoErp == filtros.NumeroPedidoErp);

      // Orders are sorted ascending by order date before paging, so page numbers stay consistent
      // between calls.
      var ret = GalraRo.Spring.Data.NHibernate.QueryOverExtensions.Page(query.OrderBy(() => controlePedidoAlias.DataPedido).Asc, new PageMessage { ActualPage = filtros.NumeroPagina, PageSize = filtros.TamanhoPagina });

      return ret;
    }



    public IList<PedidosNaoEncerradosContract> ObterPedidosNaoEncerrados(int oidPlataforma)
    {
      // Itens counts all of an order's items. ItensFaturados counts only items that appear on an
      // invoice line where ATUALIZ is 1, TPO starts with 2, the situation is R or V and an
      // electronic XML row exists. For example, an order with 3 items and 2 of them on such
      // invoices gives Itens 3 and ItensFaturados 2.
      var sql = @"SELECT P.NUMPED NumeroPedido, P.NUMPEDECOMMERCE NumeroPedidoECommerce, P.STATUSECOMMERCE StatusECommerce, P.MARKETPLACE MarketPlace, P.NUMPEDSEQUENCIAL IdPedidoECommerce, PC.SITVEN SitVen, F.OID OidFilial, 
                (SELECT COUNT(1) FROM ITEMCLICAD (NOLOCK) WHERE NUMPED = P.NUMPED) Itens, 
                (SELECT COUNT(1) FROM ITEMCLICAD IP (NOLOCK) WHERE NUMPED = P.NUMPED 
                    AND EXISTS(SELECT 1 
                                FROM ITNFSAICAD IT (NOLOCK)
                                    JOIN NFSAIDACAD NF (NOLOCK) ON NF.NUMORD = IT.NUMORD 
                                    JOIN COMPLEMENTONFSAIDA CNF (NOLOCK) ON NF.NUMORD = CNF.NUMORD 
                                    JOIN NOTA_ELETRONICA_XML N (NOLOCK) on N.NUMORD = CNF.NUMORD 
                                WHERE IT.ITEMPEDIDO = IP.ITEM  AND NF.ATUALIZ = 1 AND NF.TPO LIKE '2%' and CNF.SITUACAONFE IN('R','V'))) AS ItensFaturados 
            FROM PEDIDO_ECOMMERCE P (NOLOCK)
                JOIN PEDICLICAD PC (NOLOCK) ON PC.NUMPED = P.NUMPED 
                JOIN FILIALCAD F (NOLOCK) ON F.FILIAL = PC.FILIAL 
            WHERE P.DTENCERRAMENTO IS NULL AND P.OIDORIGEMNUMPEDECOMMERCE = :oidPlataforma";

      // DeepTransformer fills PedidosNaoEncerradosContract properties from the column aliases, so
      // renaming an alias breaks the mapping.
      var query = Session
                    .CreateSQLQuery(sql)
                    .SetInt32("oidPlataforma", oidPlataforma)
                    .SetResultTransformer(new DeepTransformer(typeof(PedidosNaoEncerradosContract)));

      var ret = query.List<PedidosNaoEncerradosContract>();

      return ret;
    }
  }
}
