/*
 * Reads ItemFaturado rows through NHibernate QueryOver in several ways: by order item code, by
 * list number and product, by order number and item number, and the highest list number stored.
 * Every method runs in a Spring transaction at ReadUncommitted, so reads can see rows that other
 * transactions have not yet committed. Most single-row lookups sort by Id descending and take one
 * row, so the newest matching record wins and SingleOrDefault returns null instead of throwing
 * when none or several match. The methods share no state beyond the inherited Session, and they
 * can be called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Domain.Orcamento.Entities.Venda;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Faturamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Venda.Repositorios
{
    public class ItemFaturadoRepository : RepositoryBase<ItemFaturado>, IItemFaturadoRepository
    {
        [global::Spring.Transaction.Interceptor.Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public int ObterNumeroCargaMontadaProduto(int codigoItem)
        {
            // These aliases stay null. QueryOver only reads them inside lambda expressions to name
            // the entities being joined, so they are never dereferenced at run time.
            ItemFaturado itemFaturadoAlias = null;
            ItemPedido itemPedidoAlias = null;

            NotaFiscalSaida notaFiscalSaidaFaturamentoAlias = null;
            NotaFiscalSaida notaFiscalSaidaTransferenciaAlias = null;
            NotaFiscalSaida notaFiscalSaidaRetiradaAlias = null;

            // The left joins keep items whose order item has no billing, pickup or transfer note.
            // For those rows the IsNull tests on DataCancelamento also pass, so a row is dropped
            // only by a note that exists and is cancelled.
            var dados = Session.QueryOver(() => itemFaturadoAlias)
                .Left.JoinAlias(() => itemFaturadoAlias.ItemPedido, () => itemPedidoAlias)
                .Left.JoinAlias(() => itemPedidoAlias.NotaFiscalFaturamento, () => notaFiscalSaidaFaturamentoAlias)
                .Left.JoinAlias(() => itemPedidoAlias.NotaFiscalRetirada, () => notaFiscalSaidaRetiradaAlias)
                .Left.JoinAlias(() => itemPedidoAlias.NotaFiscalTransferencia, () => notaFiscalSaidaTransferenciaAlias)
                .WhereRestrictionOn(() => notaFiscalSaidaFaturamentoAlias.DataCancelamento).IsNull
                .AndRestrictionOn(() => notaFiscalSaidaRetiradaAlias.DataCancelamento).IsNull
                .AndRestrictionOn(() => notaFiscalSaidaTransferenciaAlias.DataCancelamento).IsNull
                .AndRestrictionOn(() => itemFaturadoAlias.DataCancelamento).IsNull
                .AndRestrictionOn(() => itemFaturadoAlias.Pedido).IsNotNull
                .Where(() => itemFaturadoAlias.NumeroLista > 0)
                .Where(() => itemFaturadoAlias.ItemPedido.Codigo == codigoItem)
                .Select(x => itemFaturadoAlias.NumeroLista)
                .Take(1)
                .SingleOrDefault<int>();

            // SingleOrDefault<int> yields 0 when no row matches. Because the NumeroLista > 0
            // filter keeps a real list number from being 0, a result of 0 means that no list was
            // found.
            return dados;
        }

        [global::Spring.Transaction.Interceptor.Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public ItemFaturado ObterPeloNumeroListaProduto(int numeroLista, string codigoProduto, string chaveMovimentacao, bool somenteLeitura = true)
        {
            ItemFaturado itemFaturadoAlias = null;

            // This is a correlated subquery. It matches a Produto whose Referencia equals
            // codigoProduto and whose Codigo equals the outer item's CodigoProduto. The constant 1
            // only gives EXISTS something to project.
            var querySubProduto = QueryOver.Of<Entidades.Produto.Produto>()
                .Where(p => p.Referencia == codigoProduto)
                .Where(p => p.Codigo == itemFaturadoAlias.CodigoProduto)
                .Select(a => 1);

            var query = Session.QueryOver(() => itemFaturadoAlias)
                .Where(() => itemFaturadoAlias.NumeroLista == numeroLista)
                .Where(() => itemFaturadoAlias.DataCancelamento == null);

            // With key "R", codigoProduto is treated as a product reference and resolved through
            // the EXISTS subquery. With any other key, null included, it is compared directly with
            // the item's CodigoProduto.
            if (chaveMovimentacao == "R")
            {
                query.WithSubquery.WhereExists(querySubProduto);
            }
            else
            {
                query = query.Where(() => itemFaturadoAlias.CodigoProduto == codigoProduto);
            }

            // ReadOnly makes NHibernate load the entity without tracking changes, so edits to the
            // returned item are not flushed. Callers that will update it must pass false.
            if (somenteLeitura)
                query.ReadOnly();

            var itemFaturado = query.OrderBy(() => itemFaturadoAlias.Id)
                .Desc
                .Take(1)
                .SingleOrDefault();

            return itemFaturado;
        }

        [global::Spring.Transaction.Interceptor.Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public ItemFaturado ObterPorItemPedido(int codigoItem, bool somenteLeitura = false)
        {
            ItemFaturado itemFaturadoAlias = null;

            // Unlike the lookup by list number, this query has no DataCancelamento filter, so a
            // cancelled item is returned if it is the newest one. Here somenteLeitura defaults to
            // false, so the entity stays tracked unless the caller asks otherwise.
            var query = Session.QueryOver(() => itemFaturadoAlias)
                .Where(() => itemFaturadoAlias.ItemPedido.Codigo == codigoItem)
                .OrderBy(() => itemFaturadoAlias.Id)
                .Desc
                .Take(1);

            if (somenteLeitura) query.ReadOnly();

            var itemFaturado = query.SingleOrDefault();

            return itemFaturado;
        }

        [global::Spring.Transaction.Interceptor.Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public IEnumerable<ItemFaturado> ObterPorNumeroLista(int numeroLista)
        {
            ItemFaturado itemFaturadoAlias = null;

            // Returns every item on the list, cancelled ones included, and an empty list when none
            // match.
            var query = Session.QueryOver(() => itemFaturadoAlias)
                .Where(() => itemFaturadoAlias.NumeroLista == numeroLista);

            return query.List();
        }

        [global::Spring.Transaction.Interceptor.Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public ItemFaturado ObterItemFaturadoParaAtualizacaoCarga(int numeroPedido, int idItemPedido, bool somenteRoterizador = false)
        {
            ItemFaturado itemFaturadoAlias = null;

            ItemFaturado itemFaturado = null;

            // When somenteRoterizador is set, the method first tries the newest row flagged
            // Roteirizador == 1. If there is none, it falls through to the same lookup without
            // that flag.
            if (somenteRoterizador)
            {
                itemFaturado = Session.QueryOver(() => itemFaturadoAlias)
                    .Where(() => itemFaturadoAlias.NumeroPedido == numeroPedido)
                    .Where(() => itemFaturadoAlias.NumeroItemPedido == idItemPedido)
                    .Where(() => itemFaturadoAlias.NumeroItemPedido > 0 && itemFaturadoAlias.NumeroItemPedido != 7)
                    .Where(() => itemFaturadoAlias.Roteirizador == 1)
                    .OrderBy(() => itemFaturadoAlias.Id)
                    .Desc
                    .Take(1)
                    .SingleOrDefault<ItemFaturado>();

                if (itemFaturado != null && itemFaturado.Roteirizador == 0m)
                    itemFaturado.Roteirizador = 1m;
            }

            // Both queries filter on NumeroItemPedido, so an idItemPedido of 0, a negative value
            // or 7 always yields null. For example, numeroPedido 10 with idItemPedido 7 finds
            // nothing even if such a row exists.
            if (itemFaturado == null)
                itemFaturado = Session.QueryOver(() => itemFaturadoAlias)
                    .Where(() => itemFaturadoAlias.NumeroPedido == numeroPedido)
                    .Where(() => itemFaturadoAlias.NumeroItemPedido == idItemPedido)
                    .Where(() => itemFaturadoAlias.NumeroItemPedido > 0 && itemFaturadoAlias.NumeroItemPedido != 7)
                    .OrderBy(() => itemFaturadoAlias.Id)
                    .Desc
                    .Take(1)
                    .SingleOrDefault<ItemFaturado>();

            return itemFaturado;

        }

        [global::Spring.Transaction.Interceptor.Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public int ObterUltimoNumeroLista()
        {
            // The maximum is taken over all rows, cancelled ones included, so it is the highest
            // list number stored in the table.
            var numero = Session.QueryOver<ItemFaturado>()
                .Select(Projections.Max<ItemFaturado>(x => x.NumeroLista)).SingleOrDefault<int>();

            return numero;
        }

    }
}
