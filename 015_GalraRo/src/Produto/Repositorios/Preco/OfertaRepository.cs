/*
 * Queries product offers through NHibernate. The private Ofertas method builds a detached
 * QueryOver of one product's offers, optionally limited to the current date range and to sale
 * areas. The public methods page that query, reduce it to a lowest price, or look up one offer
 * directly. All price and boolean variants are fixed option sets over ObterPrecoEmOferta, and each
 * "in offer" answer is only that price compared with zero.
 */
using System;
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Comum;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Produto.Contratos.Preco;
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Produto.Repositorios.Preco
{
    /// <summary>
    /// Product offers (OFERTASEST). An offer is active while today lies between its dates; branch prices
    /// (OFERTASFILIAL) belong to the product.
    /// </summary>
    public class OfertaRepository : RepositoryBase<Oferta>, IOfertaRepository
    {
        public PageMessage<Oferta> ListarOfertasProduto(FiltrosListarOfertasProdutoContract filtros)
        {
            // The detached query is bound to the repository's Session here, and ordering by Codigo
            // keeps consecutive pages from repeating or skipping offers.
            return Ofertas(filtros.CodigoProduto, filtros.CodigosAreaVenda, filtros.SomenteOfertasAtivas)
                .GetExecutableQueryOver(Session)
                .OrderBy(o => o.Codigo).Asc
                .Page(new PageMessage { ActualPage = filtros.NumeroPagina, PageSize = filtros.TamanhoPagina });
        }

        /// <summary>
        /// The lowest positive price among the product's active offers that pass the options: stock means an
        /// available quantity, a payment form means the offer lists one. With a branch the price is the branch's
        /// price of the product (while such an offer exists) instead of the offer's. 0 when none.
        /// </summary>
        public double ObterPrecoEmOferta(string codigoProduto, bool verificarEstoque, string codigoFilial = null, IList<int> codigosAreasVenda = null, bool verificarFormaPagamento = false)
        {
            // Never assigned: the subquery uses this variable only for its name, which NHibernate
            // reads as the alias "oferta" set in Ofertas, tying the check to each outer offer.
            Oferta oferta = null;
            var ofertas = Ofertas(codigoProduto, codigosAreasVenda, true);
            if (verificarEstoque)
                ofertas.Where(o => o.QuantidadeDisponivel > 0);
            // Keeps offers for which some Agrupamento with the offer-condition role has the
            // offer's item as its Grupo; Codigo is selected only because EXISTS needs a
            // projection.
            if (verificarFormaPagamento)
                ofertas.WithSubquery.WhereExists(QueryOver.Of<Agrupamento>()
                    .Where(a => a.Grupo == oferta.CodigoItem && a.Papel == Constantes.PapelCondicaoParaOferta)
                    .Select(a => a.Codigo));
            // MIN over no rows is null, which becomes 0.
            if (codigoFilial == null)
                return ofertas.Where(o => o.Preco > 0).Select(Projections.Min<Oferta>(o => o.Preco))
                    .GetExecutableQueryOver(Session).SingleOrDefault<double?>() ?? 0;
            // The EXISTS is not tied to the OfertaFilial rows, so one qualifying offer lets the
            // branch's lowest positive price for the product through: an offer at 5 with branch
            // prices 7 and 9 gives 7. Offers priced 0 still count on this path.
            return Session.QueryOver<OfertaFilial>()
                .Where(f => f.Produto.Codigo == codigoProduto && f.Filial.Codigo == codigoFilial && f.Preco > 0)
                .WithSubquery.WhereExists(ofertas.Select(o => o.Codigo))
                .Select(Projections.Min<OfertaFilial>(f => f.Preco))
                .SingleOrDefault<double?>() ?? 0;
        }

        public double ObterPrecoEmOfertaComEstoque(string codigoProduto, IList<int> codigosAreasVenda = null)
            => ObterPrecoEmOferta(codigoProduto, true, null, codigosAreasVenda);

        public double ObterPrecoEmOfertaComEstoquePorFormaPagamento(string codigoProduto, IList<int> codigosAreasVenda = null)
            => ObterPrecoEmOferta(codigoProduto, true, null, codigosAreasVenda, true);

        public double ObterPrecoEmOfertaSemEstoqueComFilial(string codigoProduto, string codigoFilial, IList<int> codigosAreasVenda = null)
            => ObterPrecoEmOferta(codigoProduto, false, codigoFilial, codigosAreasVenda);

        public double ObterPrecoEmOfertaSemEstoqueSemFilial(string codigoProduto, IList<int> codigosAreasVenda = null)
            => ObterPrecoEmOferta(codigoProduto, false, null, codigosAreasVenda);

        public double ObterPrecoOfertaComEstoqueFilial(string codigoProduto, string codigoFilial, IList<int> codigosAreasVenda = null)
            => ObterPrecoEmOferta(codigoProduto, true, codigoFilial, codigosAreasVenda);

        /// <summary>
        /// A price of 0 reads as not in offer, for example when an active offer exists but the
        /// branch has no positive price.
        /// </summary>
        public bool ProdutoEmOferta(string codigoProduto, bool verificarEstoque, string codigoFilial = null, IList<int> codigosAreasVenda = null, bool verificarFormaPagamento = false)
            => ObterPrecoEmOferta(codigoProduto, verificarEstoque, codigoFilial, codigosAreasVenda, verificarFormaPagamento) > 0;

        public bool ProdutoEmOfertaComEstoque(string codigoProduto, IList<int> codigosAreasVenda = null)
            => ProdutoEmOferta(codigoProduto, true, null, codigosAreasVenda);

        /// <summary>
        /// No area list is passed, so every sale area counts.
        /// </summary>
        public bool ProdutoEmOfertaComEstoqueFilial(string codigoProduto, string codigoFilial)
            => ProdutoEmOferta(codigoProduto, true, codigoFilial);

        public bool ProdutoEmOfertaComEstoquePorFormaPagamento(string codigoProduto, IList<int> codigosAreasVenda = null)
            => ProdutoEmOferta(codigoProduto, true, null, codigosAreasVenda, true);

        public bool ProdutoEmOfertaSemEstoque(string codigoProduto, IList<int> codigosAreasVenda = null)
            => ProdutoEmOferta(codigoProduto, false, null, codigosAreasVenda);

        public bool ProdutoEmOfertaSemEstoqueComFilial(string codigoProduto, string codigoFilial, IList<int> codigosAreasVenda = null)
            => ProdutoEmOferta(codigoProduto, false, codigoFilial, codigosAreasVenda);

        public bool ProdutoEmOfertaSemEstoqueSemFilial(string codigoProduto, IList<int> codigosAreasVenda = null)
            => ProdutoEmOferta(codigoProduto, false, null, codigosAreasVenda);

        public Oferta ObterOfertaPorProdutoEItemOferta(int codigoProduto, int codigoItem)
        {
            // Take(1) keeps SingleOrDefault from failing when several offers share product and
            // item; with no ordering, which one is returned is not fixed.
            return Session.QueryOver<Oferta>()
                .Where(o => o.CodigoProduto == codigoProduto && o.CodigoItem == codigoItem)
                .Take(1)
                .SingleOrDefault();
        }

        /// <summary>
        /// The product's offers (kept under its numeric code), aliased "oferta"; an empty or null area list takes
        /// every area.
        /// </summary>
        private static QueryOver<Oferta, Oferta> Ofertas(string codigoProduto, IList<int> codigosAreasVenda, bool somenteAtivas)
        {
            // Other queries reuse this name to refer to the root; see ObterPrecoEmOferta.
            Oferta oferta = null;
            // Read once so both date bounds compare with the same local instant.
            var agora = DateTime.Now;
            var codigo = codigoProduto.ToInt32();
            var query = QueryOver.Of(() => oferta).Where(o => o.CodigoProduto == codigo);
            if (somenteAtivas)
                query.Where(o => o.DataInicial <= agora && o.DataFinal >= agora);
            if (codigosAreasVenda?.Count > 0)
                query.WhereRestrictionOn(o => o.AreaVenda.Codigo).IsInG(codigosAreasVenda);
            return query;
        }
    }
}
