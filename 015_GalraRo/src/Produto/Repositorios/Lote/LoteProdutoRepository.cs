/*
 * Runs NHibernate QueryOver queries over product lots, their reservations (ReservaLoteProduto) and
 * their exits (SaidaLoteProduto), and returns paged listings, aggregate totals and single-lot
 * lookups. Several methods first load the logged-in user through the user repository and keep only
 * lots whose branch Oid appears in that user's comma-separated FiliaisAutorizadas list. The
 * reserved-lot queries start from unbilled order items and join them through their lot reservation
 * to the lot and the lot's branch, and some of them add an EXISTS subquery that keeps only lots
 * with at least one exit row for the same branch code, internal lot and product. ObterTotais and
 * ObterTotaisReservaConsulta do not query anything themselves: they call the separate total
 * methods, and each of those runs its own query. The optional Filial and CodigoProduto filters are
 * added only when they are non-empty.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Seguranca;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Vendedor;
using GalraRo.Produto.Contratos.Lote;
using GalraRo.Regras.Seguranca;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Repositorios.Seguranca;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;

namespace GalraRo.Produto.Repositorios.Lote
{
    /// <summary>
    /// Repository for LoteProduto built on RepositoryBase, whose Session runs every query below.
    /// Each method builds a fresh query, and no state is kept between calls.
    /// </summary>
    public class LoteProdutoRepository : RepositoryBase<LoteProduto>, ILoteProdutoRepository
    {
        /// <summary>
        /// Returns one page of lots from the branches the current user may see, optionally narrowed
        /// by branch code and product code. Lots are ordered by branch first, and the ordering
        /// within a branch is chosen by the product's lot-control rules.
        /// </summary>
        public PageMessage<LoteProduto> Listar(FiltrosListarLotesProdutoConsultaContract filtros)
        {
            // Alias variables stay null; QueryOver only reads them inside the lambdas to name the
            // joined entities in the generated criteria.
            LoteProduto loteProdutoAlias = null;
            FilialOrcamento filialAlias = null;

            // The authorized branch list is split on commas and each piece is converted with
            // ToInt32, so "3,7" yields Oids 3 and 7. The Select is deferred and is only enumerated
            // when IsInG builds the restriction.
            var usuarioLogado = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterUsuarioLogado();
            var filiais = usuarioLogado.FiliaisAutorizadas.Split(',').Select(f => f.ToInt32());

            // An inner join to the lot's branch is needed so the branch Oid can be tested against
            // the user's list, and later so the branch Code can be compared. The branch ordering
            // is registered first, so every later OrderBy only decides the order inside a branch.
            var query = Session.QueryOver<LoteProduto>(() => loteProdutoAlias)
                        .JoinAlias(() => loteProdutoAlias.Filial, () => filialAlias)
                        .WhereRestrictionOn(() => filialAlias.Oid).IsInG<int>(filiais)
                        .OrderBy(() => loteProdutoAlias.Filial)
                       .Asc;
            // The conditions are evaluated left to right and stop at the first false one, so the
            // parameter is read and the stock repository is consulted only when a product code is
            // given. For example, if CONTROLE_VALIDADE_PRODUTOS is "S" and the product controls
            // lots, lots come out by expiry date and then by internal lot, both ascending; in any
            // other case they come out by internal lot, descending.
            if (filtros.CodigoProduto != string.Empty && Parametro.Obter("CONTROLE_VALIDADE_PRODUTOS") == "S" 
                && DomainBaseRepository<EstoqueProdutoFilial, IEstoqueProdutoFilialRepository>.Repository.VerificaProdutoControlaLote(filtros.CodigoProduto))
                query = query.OrderBy(() => loteProdutoAlias.Validade).Asc
                        .ThenBy(() => loteProdutoAlias.LoteInterno).Asc;
            else
                query = query.OrderBy(() => loteProdutoAlias.LoteInterno).Desc;

            // The result of Where is not reassigned, which still works because QueryOver adds the
            // restriction to the same underlying criteria and returns that same query.
            if (!string.IsNullOrEmpty(filtros.Filial))
                query.Where(() => filialAlias.Codigo == filtros.Filial);
            if (!string.IsNullOrEmpty(filtros.CodigoProduto))
                query.Where(() => loteProdutoAlias.Produto.Codigo == filtros.CodigoProduto);
            // The page number and page size come straight from the filter contract and are passed
            // to Page as ActualPage and PageSize.
            return query.Page(new PageMessage { ActualPage = filtros.NumeroPagina, PageSize = filtros.TamanhoPagina });
        }

        /// <summary>
        /// Lists unbilled order items that hold a positive reservation on a lot from an authorized
        /// branch, projected into LoteReservadoProdutoConsultaContract and paged. Only lots that
        /// already have at least one exit at the same branch appear.
        /// </summary>
        public PageMessage<LoteReservadoProdutoConsultaContract> ListarLotesReservados(FiltrosListarLotesProdutoConsultaContract filtros)
        {
            var usuarioLogado = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterUsuarioLogado();

            var filiais = usuarioLogado.FiliaisAutorizadas.Split(',').Select(f => f.ToInt32());

            // These null aliases only name the joined entities for QueryOver. contract is used
            // only so WithAlias can pick the target property names of the projection.
            ItemPedido itemPedidoAlias = null;
            Pedido pedidoAlias = null;
            Entidades.Vendedor.Vendedor vendedorAlias = null;
            GalraRo.Entidades.Produto.Produto produtoAlias = null;
            LoteProduto loteProdutoAlias = null;
            ReservaLoteProduto reservaLoteProdutoAlias = null;
            SaidaLoteProduto saidaLoteProdutoAlias = null;
            EstoqueProdutoFilial estoqueAlias = null;
            FilialOrcamento filialAlias = null;
            FilialOrcamento filialSaidaLoteAlias = null;
            FilialOrcamento filialItemPedidoAlias = null;
            FilialOrcamento filialRetiradaItemPedidoAlias = null;
            FilialOrcamento filialTransferenciaItemPedidoAlias = null;
            // The sum subquery gets its own aliases so that its correlated names stay separate
            // from those of the EXISTS subquery built on saidaLoteProdutoAlias.
            SaidaLoteProduto saidaLoteProdutoAliasSum = null;
            FilialOrcamento filialSaidaLoteAliasSum = null;
            LoteReservadoProdutoConsultaContract contract = null;


            // Every join is inner except FilialRetirada and FilialTransferencia, which are left
            // outer joins. Items with no pickup or transfer branch are therefore kept, and those
            // two codes come back null. The EXISTS subquery is tied to the outer lot through
            // branch code, internal lot and product code, so a lot with no matching exit row drops
            // the whole item row.
            var query = Session.QueryOver<ItemPedido>(() => itemPedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Pedido, () => pedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Produto, () => produtoAlias)
                .JoinAlias(() => itemPedidoAlias.ReservaLote, () => reservaLoteProdutoAlias)
                .JoinAlias(() => pedidoAlias.Vendedor, () => vendedorAlias)
                .JoinAlias(() => reservaLoteProdutoAlias.LoteProduto, () => loteProdutoAlias)
                .JoinAlias(() => reservaLoteProdutoAlias.Estoque, () => estoqueAlias)
                .JoinAlias(() => loteProdutoAlias.Filial, () => filialAlias)
                .JoinAlias(() => itemPedidoAlias.Filial, () => filialItemPedidoAlias)
                .JoinAlias(() => itemPedidoAlias.FilialRetirada, () => filialRetiradaItemPedidoAlias, JoinType.LeftOuterJoin)
                .JoinAlias(() => itemPedidoAlias.FilialTransferencia, () => filialTransferenciaItemPedidoAlias, JoinType.LeftOuterJoin)
                .Where(() => itemPedidoAlias.SituacaoFaturamento == SituacaoDeFaturamentoItemPedido.NaoFaturado)
                .WithSubquery
                .WhereExists(
                    QueryOver.Of<SaidaLoteProduto>(() => saidaLoteProdutoAlias)
                    .JoinAlias(() => saidaLoteProdutoAlias.Filial, () => filialSaidaLoteAlias)
                    .Where(() => filialSaidaLoteAlias.Codigo == filialAlias.Codigo)
                    .Where(() => saidaLoteProdutoAlias.LoteInterno == loteProdutoAlias.LoteInterno)
                    .Where(() => saidaLoteProdutoAlias.Produto.Codigo == loteProdutoAlias.Produto.Codigo)
                    .Select(Projections.Property(() => saidaLoteProdutoAlias.Codigo)));
            
            // The branch filter tests the lot's branch (filialAlias), not the order item's branch
            // (filialItemPedidoAlias).
            if (!string.IsNullOrEmpty(filtros.Filial))
                query.Where(() => filialAlias.Codigo == filtros.Filial);

            if (!string.IsNullOrEmpty(filtros.CodigoProduto))
                query.Where(() => loteProdutoAlias.Produto.Codigo == filtros.CodigoProduto);

            // Reservations with zero or negative quantity are excluded. The authorization check is
            // applied to the lot's branch Oid.
            query.Where(() => reservaLoteProdutoAlias.Quantidade > 0)
                .WhereRestrictionOn(() => filialAlias.Oid).IsInG<int>(filiais);

            // Rows are ordered by order number, then by the reservation's branch, then by lot
            // name, all ascending.
            query = query.OrderBy(() => pedidoAlias.Numero).Asc
                 .OrderBy(() => reservaLoteProdutoAlias.Filial).Asc
                 .OrderBy(() => loteProdutoAlias.Nome).Asc;

            // Each row carries the item, pickup and transfer branch codes, the seller, the order
            // and the lot name. Quantidade is a correlated SUM of every exit quantity for the
            // lot's branch code, internal lot and product, so it is not limited to this item.
            // Because of the EXISTS above, that sum always has at least one exit row to add up.
            // Both minimum-sale quantities are returned so that the caller can turn quantities
            // into boxes.
            query.SelectList(s => s.Select(() => filialItemPedidoAlias.Codigo).WithAlias(() => contract.Filial)
                .Select(() => filialRetiradaItemPedidoAlias.Codigo).WithAlias(() => contract.FilialRetirada)
                .Select(() => filialTransferenciaItemPedidoAlias.Codigo).WithAlias(() => contract.FilialTransferencia)
                .Select(() => vendedorAlias.Nome).WithAlias(() => contract.Vendedor)
                .Select(() => pedidoAlias.Numero).WithAlias(() => contract.Pedido)
                .Select(() => loteProdutoAlias.Nome).WithAlias(() => contract.Lote)
                .SelectSubQuery(QueryOver.Of<SaidaLoteProduto>(() => saidaLoteProdutoAliasSum)
                        .JoinAlias(() => saidaLoteProdutoAliasSum.Filial, () => filialSaidaLoteAliasSum)
                        .Where(() => filialSaidaLoteAliasSum.Codigo == filialAlias.Codigo)
                        .Where(() => saidaLoteProdutoAliasSum.LoteInterno == loteProdutoAlias.LoteInterno)
                        .Where(() => saidaLoteProdutoAliasSum.Produto.Codigo == loteProdutoAlias.Produto.Codigo)
                        .Select(Projections.Sum(() => saidaLoteProdutoAliasSum.Quantidade)))
                .WithAlias(() => contract.Quantidade)
                .Select(() => estoqueAlias.QuantidadeMinimaVenda).WithAlias(() => contract.QuantidadeMinimaVendaEstoque)
                .Select(() => produtoAlias.QuantidadeMinimaVenda).WithAlias(() => contract.QuantidadeMinimaVendaProduto)
                .Select(() => reservaLoteProdutoAlias.Quantidade).WithAlias(() => contract.Reservado)
                .Select(() => pedidoAlias.Situacao).WithAlias(() => contract.Situacao)
                .Select(() => loteProdutoAlias.Validade).WithAlias(() => contract.Validade)
                .Select(() => loteProdutoAlias.ControleValidade).WithAlias(() => contract.ControleValidade)
           );
            // AliasToBeanResultTransformer fills the contract by matching each column alias set by
            // WithAlias to a property of the same name. Page receives both the projected type and
            // the root entity ItemPedido.
            return query.TransformUsing(new NHibernate.Transform.AliasToBeanResultTransformer(typeof(LoteReservadoProdutoConsultaContract))).Page<LoteReservadoProdutoConsultaContract,ItemPedido>(new PageMessage { ActualPage = filtros.NumeroPagina, PageSize = filtros.TamanhoPagina }); ;
        }

        #region Totais

        /// <summary>
        /// Builds the overall lot totals from three independent queries: exit quantity of blocked
        /// lots, reserved quantity of released lots, and the total updated exit quantity. None of
        /// these three queries applies the user's branch authorization.
        /// </summary>
        public TotaisLotesProdutoConsultaContract ObterTotais(FiltrosListarLotesProdutoConsultaContract filtros)
        {
            var lote = new TotaisLotesProdutoConsultaContract
                {
                    QuantidadeBloqueadoVenda = ObterTotalBloqueado(filtros),
                    QuantidadeReservaLote = ObterTotalReserva(filtros),
                    QuantidadeSaidaLote = ObterTotalSaida(filtros)
                };

            return lote;
        }

        /// <summary>
        /// Builds the totals shown with the reserved-lot listing from five separate queries. The
        /// exit total comes back as a decimal and is converted to double here.
        /// </summary>
        public TotaisLotesReservadosProdutoConsultaContract ObterTotaisReservaConsulta(FiltrosListarLotesProdutoConsultaContract filtros)
        {
            var lote = new TotaisLotesReservadosProdutoConsultaContract
            {
                QuantidadeLotes = ObterQuantidadeLotesReservado(filtros),
                QuantidadeSaidaLote = ObterTotalSaidaLoteReservado(filtros).ToDouble(),
                QuantidadeCaixasSaidaLote = QuantidadeCaixasSaidaLote(filtros),
                QuantidadeReservaLote = ObterTotalReservaLoteReservado(filtros),
                QuantidadeCaixasReservaLote = ObterTotalCaixasReservaLoteReservado(filtros)
            };

            return lote;
        }

        /// <summary>
        /// Applies the same joins, EXISTS subquery and filters as ListarLotesReservados, but
        /// returns a single count instead of rows.
        /// </summary>
        private int ObterQuantidadeLotesReservado(FiltrosListarLotesProdutoConsultaContract filtros)
        {
            var usuarioLogado = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterUsuarioLogado();

            var filiais = usuarioLogado.FiliaisAutorizadas.Split(',').Select(f => f.ToInt32());

            ItemPedido itemPedidoAlias = null;
            Pedido pedidoAlias = null;
            Entidades.Vendedor.Vendedor vendedorAlias = null;
            GalraRo.Entidades.Produto.Produto produtoAlias = null;
            LoteProduto loteProdutoAlias = null;
            ReservaLoteProduto reservaLoteProdutoAlias = null;
            SaidaLoteProduto saidaLoteProdutoAlias = null;
            EstoqueProdutoFilial estoqueAlias = null;
            FilialOrcamento filialAlias = null;
            FilialOrcamento filialSaidaLoteAlias = null;
            FilialOrcamento filialItemPedidoAlias = null;
            FilialOrcamento filialRetiradaItemPedidoAlias = null;
            FilialOrcamento filialTransferenciaItemPedidoAlias = null;


            var query = Session.QueryOver<ItemPedido>(() => itemPedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Pedido, () => pedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Produto, () => produtoAlias)
                .JoinAlias(() => itemPedidoAlias.ReservaLote, () => reservaLoteProdutoAlias)
                .JoinAlias(() => pedidoAlias.Vendedor, () => vendedorAlias)
                .JoinAlias(() => reservaLoteProdutoAlias.LoteProduto, () => loteProdutoAlias)
                .JoinAlias(() => reservaLoteProdutoAlias.Estoque, () => estoqueAlias)
                .JoinAlias(() => loteProdutoAlias.Filial, () => filialAlias)
                .JoinAlias(() => itemPedidoAlias.Filial, () => filialItemPedidoAlias)
                .JoinAlias(() => itemPedidoAlias.FilialRetirada, () => filialRetiradaItemPedidoAlias, JoinType.LeftOuterJoin)
                .JoinAlias(() => itemPedidoAlias.FilialTransferencia, () => filialTransferenciaItemPedidoAlias, JoinType.LeftOuterJoin)
                .Where(() => itemPedidoAlias.SituacaoFaturamento == SituacaoDeFaturamentoItemPedido.NaoFaturado)
                .WithSubquery
                .WhereExists(
                    QueryOver.Of<SaidaLoteProduto>(() => saidaLoteProdutoAlias)
                    .JoinAlias(() => saidaLoteProdutoAlias.Filial, () => filialSaidaLoteAlias)
                    .Where(() => filialSaidaLoteAlias.Codigo == filialAlias.Codigo)
                    .Where(() => saidaLoteProdutoAlias.LoteInterno == loteProdutoAlias.LoteInterno)
                    .Where(() => saidaLoteProdutoAlias.Produto.Codigo == loteProdutoAlias.Produto.Codigo)
                    .Select(Projections.Property(() => saidaLoteProdutoAlias.Codigo)));

            if (!string.IsNullOrEmpty(filtros.Filial))
                query.Where(() => filialAlias.Codigo == filtros.Filial);
            if (!string.IsNullOrEmpty(filtros.CodigoProduto))
                query.Where(() => loteProdutoAlias.Produto.Codigo == filtros.CodigoProduto);

            query.Where(() => reservaLoteProdutoAlias.Quantidade > 0)
                .WhereRestrictionOn(() => filialAlias.Oid).IsInG<int>(filiais);

            // Counts distinct lot names, not rows or lot identities. For example, three items
            // reserving lot "A" in one branch and one item reserving lot "A" in another branch
            // give a count of 1.
            return query.Select(Projections.CountDistinct(() => loteProdutoAlias.Nome)).SingleOrDefault<int>();
        }

        /// <summary>
        /// Adds up the exit quantities flagged Atualizado == 1 for lots in Bloqueado situation. The
        /// inner join to Saidas means that a lot with no exits adds nothing.
        /// </summary>
        public double ObterTotalBloqueado(FiltrosListarLotesProdutoConsultaContract filtros)
        {
            LoteProduto loteProdutoAlias = null;
            FilialOrcamento filialAlias = null;
            SaidaLoteProduto saidaAlias = null;

            var query = Session.QueryOver<LoteProduto>(() => loteProdutoAlias)
                .JoinAlias(() => loteProdutoAlias.Filial, () => filialAlias)
                .JoinAlias(() => loteProdutoAlias.Saidas, () => saidaAlias)
                .Where(() => saidaAlias.Atualizado == 1)
                .Where(() => loteProdutoAlias.Situacao == SituacaoLote.Bloqueado);

            if (!string.IsNullOrEmpty(filtros.Filial))
                query.Where(() => filialAlias.Codigo == filtros.Filial);
            if (!string.IsNullOrEmpty(filtros.CodigoProduto))
                query.Where(() => loteProdutoAlias.Produto.Codigo == filtros.CodigoProduto);


            // The sum is read as a decimal and converted to double to fit the contract.
            return query.Select(Projections.Sum(() => saidaAlias.Quantidade)).SingleOrDefault<decimal>().ToDouble();
        }

        /// <summary>
        /// Converts the reserved quantities into a number of boxes for unbilled items on authorized
        /// branches. Unlike the list, this query has no EXISTS subquery, so reserved lots without
        /// any exit also count.
        /// </summary>
        public double ObterTotalCaixasReservaLoteReservado(FiltrosListarLotesProdutoConsultaContract filtros)
        {
            var usuarioLogado = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterUsuarioLogado();

            var filiais = usuarioLogado.FiliaisAutorizadas.Split(',').Select(f => f.ToInt32());

            ItemPedido itemPedidoAlias = null;
            Pedido pedidoAlias = null;
            Entidades.Vendedor.Vendedor vendedorAlias = null;
            GalraRo.Entidades.Produto.Produto produtoAlias = null;
            LoteProduto loteProdutoAlias = null;
            ReservaLoteProduto reservaLoteProdutoAlias = null;
            EstoqueProdutoFilial estoqueAlias = null;
            FilialOrcamento filialAlias = null;
            FilialOrcamento filialItemPedidoAlias = null;
            FilialOrcamento filialRetiradaItemPedidoAlias = null;
            FilialOrcamento filialTransferenciaItemPedidoAlias = null;

            // Joins the item to its stock record (estoqueAlias) so that the stock-level minimum
            // sale quantity is available to the box calculation.
            var query = Session.QueryOver<ItemPedido>(() => itemPedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Pedido, () => pedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Produto, () => produtoAlias)
                .JoinAlias(() => itemPedidoAlias.ReservaLote, () => reservaLoteProdutoAlias)
                .JoinAlias(() => pedidoAlias.Vendedor, () => vendedorAlias)
                .JoinAlias(() => reservaLoteProdutoAlias.LoteProduto, () => loteProdutoAlias)
                .JoinAlias(() => reservaLoteProdutoAlias.Estoque, () => estoqueAlias)
                .JoinAlias(() => loteProdutoAlias.Filial, () => filialAlias)
                .JoinAlias(() => itemPedidoAlias.Filial, () => filialItemPedidoAlias)
                .JoinAlias(() => itemPedidoAlias.FilialRetirada, () => filialRetiradaItemPedidoAlias, JoinType.LeftOuterJoin)
                .JoinAlias(() => itemPedidoAlias.FilialTransferencia, () => filialTransferenciaItemPedidoAlias, JoinType.LeftOuterJoin)
                .Where(() => itemPedidoAlias.SituacaoFaturamento == SituacaoDeFaturamentoItemPedido.NaoFaturado);

            if (!string.IsNullOrEmpty(filtros.Filial))
                query.Where(() => filialAlias.Codigo == filtros.Filial);
            if (!string.IsNullOrEmpty(filtros.CodigoProduto))
                query.Where(() => loteProdutoAlias.Produto.Codigo == filtros.CodigoProduto);

            // Only positive reservations are kept, which also guarantees that the divisor below is
            // never zero.
            query.Where(() => reservaLoteProdutoAlias.Quantidade > 0)
                .WhereRestrictionOn(() => filialAlias.Oid).IsInG<int>(filiais);

            // For each row, the reserved quantity is divided by the stock minimum sale quantity if
            // that is positive, otherwise by the product minimum if that is positive, otherwise by
            // the quantity itself. The placeholders are read in the order of the three projections
            // that follow. For example, 12 reserved with a stock minimum of 6 gives 2 boxes; with
            // a stock minimum of 0 and a product minimum of 4 it gives 3; with both minimums at 0
            // it gives 12/12 = 1. Since every row has a quantity above 0, the final "else 1" is
            // not reached here.
            return query.Select(new AliasSqlProjection(
                          "sum({alias0} / (case " +
                                        "when {alias1} > 0 then {alias1} " +
                                        "when {alias2} > 0 then {alias2} " +
                                        "when {alias0} > 0 then {alias0} " +
                                        "else 1 end))"
                          , "Caixas", NHibernate.NHibernateUtil.Double,
                          Projections.Property(() => reservaLoteProdutoAlias.Quantidade),
                          Projections.Property(() => estoqueAlias.QuantidadeMinimaVenda),
                          Projections.Property(() => produtoAlias.QuantidadeMinimaVenda))).SingleOrDefault<double>();
        }

        /// <summary>
        /// Adds up all reservation quantities of lots in Liberado situation. There is no
        /// positive-quantity filter, no billing filter and no branch authorization.
        /// </summary>
        public double ObterTotalReserva(FiltrosListarLotesProdutoConsultaContract filtros)
        {

            LoteProduto loteProdutoAlias = null;
            FilialOrcamento filialAlias = null;
            ReservaLoteProduto reservaAlias = null;

            var query = Session.QueryOver<LoteProduto>(() => loteProdutoAlias)
                .JoinAlias(() => loteProdutoAlias.Filial, () => filialAlias)
                .JoinAlias(() => loteProdutoAlias.Reservas, () => reservaAlias)
                .Where(() => loteProdutoAlias.Situacao == SituacaoLote.Liberado);

            if (!string.IsNullOrEmpty(filtros.Filial))
                query.Where(() => filialAlias.Codigo == filtros.Filial);
            if (!string.IsNullOrEmpty(filtros.CodigoProduto))
                query.Where(() => loteProdutoAlias.Produto.Codigo == filtros.CodigoProduto);

            return query.Select(Projections.Sum(() => reservaAlias.Quantidade)).SingleOrDefault<double>();
        }

        /// <summary>
        /// Uses the same item-based scope as the reserved listing, without the stock join and
        /// without the EXISTS subquery, and adds up the reserved quantities.
        /// </summary>
        public double ObterTotalReservaLoteReservado(FiltrosListarLotesProdutoConsultaContract filtros)
        {
            var usuarioLogado = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterUsuarioLogado();

            var filiais = usuarioLogado.FiliaisAutorizadas.Split(',').Select(f => f.ToInt32());

            ItemPedido itemPedidoAlias = null;
            Pedido pedidoAlias = null;
            Entidades.Vendedor.Vendedor vendedorAlias = null;
            GalraRo.Entidades.Produto.Produto produtoAlias = null;
            LoteProduto loteProdutoAlias = null;
            ReservaLoteProduto reservaLoteProdutoAlias = null;
            FilialOrcamento filialAlias = null;
            FilialOrcamento filialItemPedidoAlias = null;
            FilialOrcamento filialRetiradaItemPedidoAlias = null;
            FilialOrcamento filialTransferenciaItemPedidoAlias = null;

            var query = Session.QueryOver<ItemPedido>(() => itemPedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Pedido, () => pedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Produto, () => produtoAlias)
                .JoinAlias(() => itemPedidoAlias.ReservaLote, () => reservaLoteProdutoAlias)
                .JoinAlias(() => pedidoAlias.Vendedor, () => vendedorAlias)
                .JoinAlias(() => reservaLoteProdutoAlias.LoteProduto, () => loteProdutoAlias)
                .JoinAlias(() => loteProdutoAlias.Filial, () => filialAlias)
                .JoinAlias(() => itemPedidoAlias.Filial, () => filialItemPedidoAlias)
                .JoinAlias(() => itemPedidoAlias.FilialRetirada, () => filialRetiradaItemPedidoAlias, JoinType.LeftOuterJoin)
                .JoinAlias(() => itemPedidoAlias.FilialTransferencia, () => filialTransferenciaItemPedidoAlias, JoinType.LeftOuterJoin)
                .Where(() => itemPedidoAlias.SituacaoFaturamento == SituacaoDeFaturamentoItemPedido.NaoFaturado);

            if (!string.IsNullOrEmpty(filtros.Filial))
                query.Where(() => filialAlias.Codigo == filtros.Filial);
            if (!string.IsNullOrEmpty(filtros.CodigoProduto))
                query.Where(() => loteProdutoAlias.Produto.Codigo == filtros.CodigoProduto);

            query.Where(() => reservaLoteProdutoAlias.Quantidade > 0)
                .WhereRestrictionOn(() => filialAlias.Oid).IsInG<int>(filiais);

            return query.Select(Projections.Sum(() => reservaLoteProdutoAlias.Quantidade)).SingleOrDefault<double>();
        }


        /// <summary>
        /// Adds up every exit flagged Atualizado == 1, whatever the lot's situation. The branch and
        /// product filters are optional.
        /// </summary>
        public double ObterTotalSaida(FiltrosListarLotesProdutoConsultaContract filtros)
        {
            LoteProduto loteProdutoAlias = null;
            FilialOrcamento filialAlias = null;
            SaidaLoteProduto saidaAlias = null;

            var query = Session.QueryOver<LoteProduto>(() => loteProdutoAlias)
                .JoinAlias(() => loteProdutoAlias.Filial, () => filialAlias)
                .JoinAlias(() => loteProdutoAlias.Saidas, () => saidaAlias)
                .Where(() => saidaAlias.Atualizado == 1);

            if (!string.IsNullOrEmpty(filtros.Filial))
                query.Where(() => filialAlias.Codigo == filtros.Filial);
            if (!string.IsNullOrEmpty(filtros.CodigoProduto))
                query.Where(() => loteProdutoAlias.Produto.Codigo == filtros.CodigoProduto);

            // Read as a decimal and converted to double, like ObterTotalBloqueado.
            return query.Select(Projections.Sum(() => saidaAlias.Quantidade)).SingleOrDefault<decimal>().ToDouble();
        }

        /// <summary>
        /// Adds up the exit quantities of lots that unbilled items reserve. The exits are joined
        /// directly onto the item rows and are not filtered by Atualizado.
        /// </summary>
        public decimal ObterTotalSaidaLoteReservado(FiltrosListarLotesProdutoConsultaContract filtros)
        {
            var usuarioLogado = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterUsuarioLogado();

            var filiais = usuarioLogado.FiliaisAutorizadas.Split(',').Select(f => f.ToInt32());

            ItemPedido itemPedidoAlias = null;
            Pedido pedidoAlias = null;
            Entidades.Vendedor.Vendedor vendedorAlias = null;
            GalraRo.Entidades.Produto.Produto produtoAlias = null;
            LoteProduto loteProdutoAlias = null;
            ReservaLoteProduto reservaLoteProdutoAlias = null;
            SaidaLoteProduto saidaLoteProdutoAlias = null;
            FilialOrcamento filialAlias = null;
            FilialOrcamento filialItemPedidoAlias = null;
            FilialOrcamento filialRetiradaItemPedidoAlias = null;
            FilialOrcamento filialTransferenciaItemPedidoAlias = null;

            var query = Session.QueryOver<ItemPedido>(() => itemPedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Pedido, () => pedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Produto, () => produtoAlias)
                .JoinAlias(() => itemPedidoAlias.ReservaLote, () => reservaLoteProdutoAlias)
                .JoinAlias(() => pedidoAlias.Vendedor, () => vendedorAlias)
                .JoinAlias(() => reservaLoteProdutoAlias.LoteProduto, () => loteProdutoAlias)
                .JoinAlias(() => loteProdutoAlias.Filial, () => filialAlias)
                .JoinAlias(() => itemPedidoAlias.Filial, () => filialItemPedidoAlias)
                .JoinAlias(() => loteProdutoAlias.Saidas, () => saidaLoteProdutoAlias)
                .JoinAlias(() => itemPedidoAlias.FilialRetirada, () => filialRetiradaItemPedidoAlias, JoinType.LeftOuterJoin)
                .JoinAlias(() => itemPedidoAlias.FilialTransferencia, () => filialTransferenciaItemPedidoAlias, JoinType.LeftOuterJoin)
                .Where(() => itemPedidoAlias.SituacaoFaturamento == SituacaoDeFaturamentoItemPedido.NaoFaturado);

            if (!string.IsNullOrEmpty(filtros.Filial))
                query.Where(() => filialAlias.Codigo == filtros.Filial);
            if (!string.IsNullOrEmpty(filtros.CodigoProduto))
                query.Where(() => loteProdutoAlias.Produto.Codigo == filtros.CodigoProduto);

            query.Where(() => reservaLoteProdutoAlias.Quantidade > 0)
                .WhereRestrictionOn(() => filialAlias.Oid).IsInG<int>(filiais);

            return query.Select(Projections.Sum(() => saidaLoteProdutoAlias.Quantidade)).SingleOrDefault<decimal>();
        }

        /// <summary>
        /// Computes the exit boxes in memory. The query fetches, for each row of the reserved
        /// listing, the lot's exit sum and both minimum-sale quantities.
        /// </summary>
        public double QuantidadeCaixasSaidaLote(FiltrosListarLotesProdutoConsultaContract filtros)
        {
            var usuarioLogado = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterUsuarioLogado();

            var filiais = usuarioLogado.FiliaisAutorizadas.Split(',').Select(f => f.ToInt32());

            ItemPedido itemPedidoAlias = null;
            Pedido pedidoAlias = null;
            Entidades.Vendedor.Vendedor vendedorAlias = null;
            GalraRo.Entidades.Produto.Produto produtoAlias = null;
            LoteProduto loteProdutoAlias = null;
            ReservaLoteProduto reservaLoteProdutoAlias = null;
            SaidaLoteProduto saidaLoteProdutoAlias = null;
            EstoqueProdutoFilial estoqueAlias = null;
            FilialOrcamento filialAlias = null;
            FilialOrcamento filialSaidaLoteAlias = null;
            FilialOrcamento filialItemPedidoAlias = null;
            FilialOrcamento filialRetiradaItemPedidoAlias = null;
            FilialOrcamento filialTransferenciaItemPedidoAlias = null;
            SaidaLoteProduto saidaLoteProdutoAliasSum = null;
            FilialOrcamento filialSaidaLoteAliasSum = null;
            LoteReservadoProdutoConsultaContract contract = null;

            var query = Session.QueryOver<ItemPedido>(() => itemPedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Pedido, () => pedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Produto, () => produtoAlias)
                .JoinAlias(() => itemPedidoAlias.ReservaLote, () => reservaLoteProdutoAlias)
                .JoinAlias(() => pedidoAlias.Vendedor, () => vendedorAlias)
                .JoinAlias(() => reservaLoteProdutoAlias.LoteProduto, () => loteProdutoAlias)
                .JoinAlias(() => reservaLoteProdutoAlias.Estoque, () => estoqueAlias)
                .JoinAlias(() => loteProdutoAlias.Filial, () => filialAlias)
                .JoinAlias(() => itemPedidoAlias.Filial, () => filialItemPedidoAlias)
                .JoinAlias(() => itemPedidoAlias.FilialRetirada, () => filialRetiradaItemPedidoAlias, JoinType.LeftOuterJoin)
                .JoinAlias(() => itemPedidoAlias.FilialTransferencia, () => filialTransferenciaItemPedidoAlias, JoinType.LeftOuterJoin)
                .Where(() => itemPedidoAlias.SituacaoFaturamento == SituacaoDeFaturamentoItemPedido.NaoFaturado)
                .WithSubquery
                .WhereExists(
                    QueryOver.Of<SaidaLoteProduto>(() => saidaLoteProdutoAlias)
                    .JoinAlias(() => saidaLoteProdutoAlias.Filial, () => filialSaidaLoteAlias)
                    .Where(() => filialSaidaLoteAlias.Codigo == filialAlias.Codigo)
                    .Where(() => saidaLoteProdutoAlias.LoteInterno == loteProdutoAlias.LoteInterno)
                    .Where(() => saidaLoteProdutoAlias.Produto.Codigo == loteProdutoAlias.Produto.Codigo)
                    .Select(Projections.Property(() => saidaLoteProdutoAlias.Codigo)));
            // Here the reservation and authorization restrictions are added before the optional
            // filters. The order makes no difference, because all restrictions are joined with
            // AND.
            query.Where(() => reservaLoteProdutoAlias.Quantidade > 0)
                .WhereRestrictionOn(() => filialAlias.Oid).IsInG<int>(filiais);

            if (!string.IsNullOrEmpty(filtros.Filial))
                query.Where(() => filialAlias.Codigo == filtros.Filial);
            if (!string.IsNullOrEmpty(filtros.CodigoProduto))
                query.Where(() => loteProdutoAlias.Produto.Codigo == filtros.CodigoProduto);

            query = query.OrderBy(() => pedidoAlias.Numero).Asc
            .OrderBy(() => reservaLoteProdutoAlias.Filial).Asc
            .OrderBy(() => loteProdutoAlias.Nome).Asc;
            // The three projections are not given to a transformer, so List<object> returns one
            // object[] per row in projection order: index 0 holds the exit sum, index 1 the stock
            // minimum and index 2 the product minimum.
            var lista = query.SelectList(s => s
                .SelectSubQuery(QueryOver.Of<SaidaLoteProduto>(() => saidaLoteProdutoAliasSum)
                        .JoinAlias(() => saidaLoteProdutoAliasSum.Filial, () => filialSaidaLoteAliasSum)
                        .Where(() => filialSaidaLoteAliasSum.Codigo == filialAlias.Codigo)
                        .Where(() => saidaLoteProdutoAliasSum.LoteInterno == loteProdutoAlias.LoteInterno)
                        .Where(() => saidaLoteProdutoAliasSum.Produto.Codigo == loteProdutoAlias.Produto.Codigo)
                        .Select(Projections.Sum(() => saidaLoteProdutoAliasSum.Quantidade)))
                .WithAlias(() => contract.Quantidade)
                .Select(() => estoqueAlias.QuantidadeMinimaVenda).WithAlias(() => contract.QuantidadeMinimaVendaEstoque)
                .Select(() => produtoAlias.QuantidadeMinimaVenda).WithAlias(() => contract.QuantidadeMinimaVendaProduto)
            ).List<object>();

            // Each row adds its exit sum divided by the first positive minimum, stock before
            // product, or by the sum itself when neither minimum is positive. An empty list gives
            // 0. For example, rows with sums 20 and 12, minimums (0, 5) and (6, 0), give 4 + 2 =
            // 6. Because the rows are items, a lot reserved by several items adds its boxes once
            // per item.
            return lista != null && lista.Any() ? lista.Cast<object[]>()
                .Sum(v => v[0].ToDouble() /
                          (v[1].ToDouble() > 0 ? v[1].ToDouble() :
                           v[2].ToDouble() > 0 ? v[2].ToDouble() :
                           v[0].ToDouble())) : 0;
        }

        #endregion

        /// <summary>
        /// Finds a single lot by branch Oid, product code and internal lot. The branch alias is
        /// typed as Filial, not FilialOrcamento, and no user authorization is applied.
        /// SingleOrDefault returns null when nothing matches, and NHibernate raises an error if
        /// more than one lot matches.
        /// </summary>
        public LoteProduto ObterPorLoteInterno(int oidFilial, string codigoProduto, string loteInterno)
        {
            LoteProduto loteProdutoAlias = null;
            GalraRo.Entidades.Empresa.Filial filialAlias = null;
            GalraRo.Entidades.Produto.Produto produtoAlias = null;

            var lote = Session.QueryOver<LoteProduto>(() => loteProdutoAlias)
                .JoinAlias(p => p.Filial, () => filialAlias)
                .JoinAlias(p => p.Produto, () => produtoAlias)
                .Where(() => filialAlias.Oid == oidFilial)
                .Where(() => produtoAlias.Codigo == codigoProduto)
                .Where(p => p.LoteInterno == loteInterno).SingleOrDefault();

            return lote;
        }

        /// <summary>
        /// Returns every lot from the user's authorized branches that matches all of the given
        /// fields: name, branch code, product, gauge (Bitola), shade (Tonalidade) and situation.
        /// Lots are ordered by branch.
        /// </summary>
        public IList<LoteProduto> ObterLotePorTonalidadeBitola(string nomeLote, string codigoFilial, string codigoProduto,
                                                               int codigoBitola, int codigoTonalidade, SituacaoLote situacaoLote)
        {
            LoteProduto loteProdutoAlias = null;
            GalraRo.Entidades.Empresa.FilialOrcamento filialAlias = null;

            #region [ FilialAutorizada ]
            var usuarioLogado = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterUsuarioLogado();

            var filiais = usuarioLogado.FiliaisAutorizadas.Split(',').Select(f => f.ToInt32());
            #endregion

            var query = Session.QueryOver<LoteProduto>(() => loteProdutoAlias)
                .JoinAlias(() => loteProdutoAlias.Filial, () => filialAlias)
                .WhereRestrictionOn(() => filialAlias.Oid).IsInG<int>(filiais)
                .OrderBy(() => loteProdutoAlias.Filial)
               .Asc;

            // Unlike the optional filters in the other methods, all six restrictions are always
            // added and are combined with AND, so a caller must supply every value.
            query.Where(() => loteProdutoAlias.Nome == nomeLote);
            query.Where(() => filialAlias.Codigo == codigoFilial);
            query.Where(() => loteProdutoAlias.Produto.Codigo == codigoProduto);
            query.Where(() => loteProdutoAlias.Bitola.Codigo == codigoBitola);
            query.Where(() => loteProdutoAlias.Tonalidade.Codigo == codigoTonalidade);
            query.Where(() => loteProdutoAlias.Situacao == situacaoLote);
            
            return query.List<LoteProduto>();
        }
    }
}
