/*
 * Reads lost-quote records through NHibernate QueryOver. Listar builds one query from whichever
 * contract filters are set, with each condition added by AND. It then limits rows to the logged
 * user's authorized branches when that list is filled, sorts newest first and returns one page.
 * The list-by-order method returns all records for an order number. The two Obter overloads return
 * a single record, either by its code or by branch code, order, client and product together.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Seguranca;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Venda.Contratos.CotacoesPerdidas;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Venda.Repositorios
{
    public class PerdaCotacaoRepository : RepositoryBase<PerdaCotacao>, IPerdaCotacaoRepository
    {
        public PageMessage<PerdaCotacao> Listar(FiltrosCotacaoPerdidaContract filtrosCotacaoPerdidaContract)
        {
            PerdaCotacao cotacaoPerdidaAlias = null;
            // The user is read before the query is built; a null user or an empty
            // authorized-branch string leaves the branch restriction off entirely.
            var usuario = Usuario.Repository.ObterUsuarioLogado();

            var query = Session.QueryOver(() => cotacaoPerdidaAlias);

            if (filtrosCotacaoPerdidaContract.NumeroPedido.HasValue)
                query.Where(() => cotacaoPerdidaAlias.NumeroPedido == filtrosCotacaoPerdidaContract.NumeroPedido);

            if (filtrosCotacaoPerdidaContract.CodigoCliente.HasValue)
                query.Where(() => cotacaoPerdidaAlias.Cliente.Codigo == filtrosCotacaoPerdidaContract.CodigoCliente);

            // An empty product list is treated like a missing one, so no product condition is
            // added.
            if (filtrosCotacaoPerdidaContract.CodigosProdutos != null && filtrosCotacaoPerdidaContract.CodigosProdutos.Any())
                query.Where(Restrictions.On(() => cotacaoPerdidaAlias.Produto.Codigo).IsInG(filtrosCotacaoPerdidaContract.CodigosProdutos));
            PageMessage<PerdaCotacao> page;

            if (!string.IsNullOrEmpty(usuario?.FiliaisAutorizadas))
            {
                // A value such as "3,12" becomes [3, 12], with each piece converted by ToInt32.
                // Under the left join, records with no branch have a null Oid and fail the IN
                // test.
                var filiaisAutorizadas = usuario.FiliaisAutorizadas.Split(',').Select(i => i.ToInt32()).ToList();
                FilialOrcamento filialAlias = null;
                query.Left.JoinAlias(() => cotacaoPerdidaAlias.Filial, () => filialAlias)
                    .Where(Restrictions.On(() => filialAlias.Oid).IsInG(filiaisAutorizadas));
            }

            // The page number and page size come straight from the contract, and ordering by
            // DataMovimentacao descending puts the latest records on the first page.
            page = query
                .OrderBy(() => cotacaoPerdidaAlias.DataMovimentacao).Desc
                .Page(new PageMessage { ActualPage = filtrosCotacaoPerdidaContract.NumeroPagina, PageSize = filtrosCotacaoPerdidaContract.TamanhoPagina });
            // An empty result is reported as RegisterNotFoundException rather than returned as an
            // empty page, so callers must handle the exception.
            if (page == null || !page.HasEntities)
                throw new RegisterNotFoundException();
            return page;
        }

        /// <summary>
        /// Returns an empty list when the order has no lost quotes.
        /// </summary>
        public IList<PerdaCotacao> ListarPorPedido(int numeroPedido)
        {
            PerdaCotacao perdaCotacaoAlias = null;

            var cotacoes = Session
                .QueryOver(() => perdaCotacaoAlias)
                .Where(() => perdaCotacaoAlias.NumeroPedido == numeroPedido)
                .List();

            return cotacoes;
        }

        /// <summary>
        /// Returns null when no record has this code.
        /// </summary>
        public PerdaCotacao Obter(int codigoCotacao)
        {
            PerdaCotacao perdaCotacaoAlias = null;
            return Session
                .QueryOver(() => perdaCotacaoAlias)
                .Where(() => perdaCotacaoAlias.Codigo == codigoCotacao)
                .SingleOrDefault();
        }

        /// <summary>
        /// The inner join on Filial means records without a branch never match. It returns null on
        /// no match and throws if more than one record shares all four values.
        /// </summary>
        public PerdaCotacao Obter(string codigoFilial, int numeroPedido, int codigoCliente, string codigoProduto)
        {
            PerdaCotacao perdaCotacaoAlias = null;
            FilialOrcamento filialAlias = null;

            return Session
                    .QueryOver(() => perdaCotacaoAlias)
                        .JoinAlias(() => perdaCotacaoAlias.Filial, () => filialAlias)
                    .Where(() => filialAlias.Codigo == codigoFilial )
                    .Where(() => perdaCotacaoAlias.NumeroPedido == numeroPedido)
                    .Where(() => perdaCotacaoAlias.Cliente.Codigo == codigoCliente)
                    .Where(() => perdaCotacaoAlias.CodigoProduto == codigoProduto)
                .SingleOrDefault();
        }

    }
}
