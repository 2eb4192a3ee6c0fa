/*
 * Reads promotions and their product entries with NHibernate QueryOver. Produtos builds the shared
 * query of one product's entries, optionally limited to promotions running now.
 * ListarPromocoesProduto narrows it by sale areas and branch and pages it, and ProdutoEmOferta
 * counts it. ObterPorCodigoItem finds a promotion through its item's code, and ObterCodigoPromocao
 * reduces that result to its code.
 */
using System;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto.Preco;
using GalraRo.Produto.Contratos.Preco;
using GalraRo.Repositorios.Produto.Preco;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Produto.Repositorios.Preco
{
    /// <summary>
    /// Promotions (PROMOCAO), backed by an Item whose code is the promotion's item code. A promotion is active while
    /// today lies between its start and end.
    /// </summary>
    public class PromocaoRepository : RepositoryBase<Promocao>, IPromocaoRepository
    {
        /// <summary>
        /// The product's entries in promotions authorized for the branch (when given) and priced for the areas (when
        /// given).
        /// </summary>
        public PageMessage<ProdutoPromocao> ListarPromocoesProduto(FiltrosListarOfertasProdutoContract filtros)
        {
            // Null only names the alias that the subquery's lambdas refer to.
            Promocao autorizada = null;
            var query = Produtos(filtros.CodigoProduto, filtros.SomenteOfertasAtivas);
            // A null or empty list leaves the areas unfiltered, because a null Count never
            // compares greater than 0.
            if (filtros.CodigosAreaVenda?.Count > 0)
                query.WhereRestrictionOn(p => p.AreaVenda.Codigo).IsInG(filtros.CodigosAreaVenda);
            // Keeps only entries whose promotion lists the branch among its Filiais.
            if (!string.IsNullOrEmpty(filtros.CodigoFilial))
                query.WithSubquery.WhereProperty(p => p.Promocao.Codigo).In(QueryOver.Of(() => autorizada)
                    .JoinQueryOver<FilialOrcamento>(p => p.Filiais)
                    .Where(f => f.Codigo == filtros.CodigoFilial)
                    .Select(Projections.Property(() => autorizada.Codigo)));
            // Ordering before paging keeps each page's contents the same from call to call.
            return query.OrderBy(p => p.Codigo).Asc
                .Page(new PageMessage { ActualPage = filtros.NumeroPagina, PageSize = filtros.TamanhoPagina });
        }

        /// <summary>
        /// Gives 0 when no promotion has that item code.
        /// </summary>
        public int ObterCodigoPromocao(string codigoItem) => ObterPorCodigoItem(codigoItem)?.Codigo ?? 0;

        /// <summary>
        /// Take(1) returns a single promotion even if several share the item code, with no order
        /// set.
        /// </summary>
        public Promocao ObterPorCodigoItem(string codigoItem)
        {
            Item item = null;
            return Session.QueryOver<Promocao>()
                .JoinAlias(p => p.Item, () => item)
                .Where(() => item.CodigoItem == codigoItem)
                .Take(1)
                .SingleOrDefault();
        }

        /// <summary>
        /// Looks the entry up by the pair of promotion code and product code.
        /// </summary>
        public bool VerificarPromocaoProduto(int codigoPromocao, string codigoProduto)
            => ProdutoPromocao.Repository.Get(codigoPromocao, codigoProduto) != null;

        /// <summary>
        /// Whether an active promotion holds the product.
        /// </summary>
        public bool ProdutoEmOferta(string codigoProduto) => Produtos(codigoProduto, true).RowCount() > 0;

        private IQueryOver<ProdutoPromocao, ProdutoPromocao> Produtos(string codigoProduto, bool somenteAtivas)
        {
            Promocao promocao = null;
            // Taken once so both bounds compare against the same instant, and both bounds are
            // inclusive.
            var agora = DateTime.Now;
            var query = Session.QueryOver<ProdutoPromocao>()
                .JoinAlias(p => p.Promocao, () => promocao)
                .Where(p => p.Produto.Codigo == codigoProduto);
            if (somenteAtivas)
                query.Where(() => promocao.Inicio <= agora && promocao.Termino >= agora);
            return query;
        }
    }
}
