/*
 * Reads and maintains sales-order items (ItemPedido) through an NHibernate session. QueryOver
 * queries return entities or pages of ItemPedidoContract, and raw SQL works on the ITEMCLICAD and
 * ITEMCLICOMPLEMENTO tables. Item codes come from the table-wide MAX plus one under update and
 * range locks. Delivery batch (remessa) numbers come per order from ITEMCLICOMPLEMENTO, and
 * complement rows are tied to items by rewriting their RITEM column. Most raw-SQL methods flush
 * the session first, so pending inserts and updates are in the database before MAX or UPDATE runs.
 * ListarUltimasComprasCliente reuses ListarComprasCliente with only the client and page size set.
 */
namespace GalraRo.Venda.Repositorios
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalraRo.Comum.Contratos;
    using GalraRo.Data;
    using GalraRo.Data.Pagging;
    using GalraRo.Spring.Data;
    using GalraRo.Spring.Data.NHibernate;
    using NHibernate.Criterion;
    using Newtonsoft.Json;
    using static GalraRo.Spring.Data.DomainBaseRepository<Entidades.Venda.ItemPedido, GalraRo.Repositorios.Venda.Orcamento.IItemPedidoRepository>;
    using global::Spring.Transaction.Interceptor;
    using System.Data;
    using GalraRo.Core;
    using GalraRo.Core.Logging;
    using GalraRo.Entidades.Comum;
    using GalraRo.Core.Exceptions;
    using GalraRo.Entidades.Venda;
    using GalraRo.Entidades.Produto;
    using GalraRo.Entidades.Produto.Lote;
    using GalraRo.Entidades.Empresa;
    using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
    using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;

    /// <summary>
    /// Repository for ItemPedido. Queries use this.Session, and clone and save calls go through the
    /// Repository member of DomainBaseRepository, which the static using makes available here.
    /// </summary>
    public class ItemPedidoRepository :
                        RepositoryBase<ItemPedido>, GalraRo.Repositorios.Venda.Orcamento.IItemPedidoRepository
    {
        /// <summary>
        /// Obter item do pedido.
        /// </summary>
        /// <param name="item">Inteiro que representa o identificador do ItemPedido</param>
        /// <param name="somenteLeitura">Boolean que representa se a consulta sera em modo somenteLeitura</param>
        /// <returns>Retorna item</returns>
        public ItemPedido Obter(int item, bool somenteLeitura = true)
        {
            // The alias gives the QueryOver lambdas something to name the root entity by; it is
            // never assigned a value.
            ItemPedido itemPedidoAlias = null;

            var query = this.Session.QueryOver(() => itemPedidoAlias)
                                .Where(() => itemPedidoAlias.Codigo == item);

            // A read-only query loads the entity without dirty tracking, so changes made to the
            // returned object are not written back on flush; pass false when the caller will
            // modify and save it.
            if (somenteLeitura)
            {
                query.ReadOnly();
            }

            // Returns null when no item has this Codigo.
            var retorno = query.SingleOrDefault();

            return retorno;
        }

        /// <summary>
        /// Lista as compras de um cliente.
        /// </summary>
        /// <param name="filtros">Filtros da pesquisa</param>
        /// <returns>PageMessage de ItemPedidoContract</returns>
        public PageMessage<ItemPedidoContract> ListarComprasCliente(GalraRo.Cliente.Contratos.ListarComprasContract filtros)
        {
            // Each alias is only a name the lambdas use for a joined entity. itemPedido is used
            // only to name the contract properties that the projected columns are stored in.
            ItemPedidoContract itemPedido = null;
            ItemPedido itemPedidoAlias = null;
            Pedido pedidoAlias = null;
            Entidades.Vendedor.Vendedor vendedorAlias = null;
            Entidades.Venda.Venda vendaAlias = null;
            Produto produtoAlias = null;
            Classe classeAlias = null;
            Entidades.Fornecedor.Fornecedor fornecedorAlias = null;
            ReservaLoteProduto reservaLoteProdutoAlias = null;
            LoteProduto loteProdutoReservaAlias = null;
            Item tonalidadeLoteReservaAlias = null;
            Item bitolaLoteReservaAlias = null;
            SaidaLoteProduto saidaLoteProdutoAlias = null;
            LoteProduto loteProdutoSaidaAlias = null;
            Item tonalidadeLoteSaidaAlias = null;
            Item bitolaLoteSaidaAlias = null;
            NotaFiscalSaida nfSaida = null;            

            // The inner joins drop items lacking a pedido, produto, classe, venda or vendedor. The
            // left joins keep items with no fornecedor, reservation lot or exit lot, whose columns
            // then come back null. The VendaEspecial test also checks for null because in SQL NULL
            // != 1 is not true, so such orders would otherwise be excluded. Results are newest
            // sale first, then by order number within a date.
            var query = this.Session.QueryOver(() => itemPedidoAlias)
                                    .JoinAlias(() => itemPedidoAlias.Pedido, () => pedidoAlias)
                                    .JoinAlias(() => itemPedidoAlias.Produto, () => produtoAlias)
                                    .JoinAlias(() => produtoAlias.Classe, () => classeAlias)
                                    .JoinAlias(() => pedidoAlias.Venda, () => vendaAlias)
                                    .JoinAlias(() => pedidoAlias.Vendedor, () => vendedorAlias)
                                    .Left.JoinAlias(() => produtoAlias.Fornecedor, () => fornecedorAlias)
                                    .Left.JoinAlias(() => itemPedidoAlias.ReservaLote, () => reservaLoteProdutoAlias)
                                    .Left.JoinAlias(() => reservaLoteProdutoAlias.LoteProduto, () => loteProdutoReservaAlias)
                                    .Left.JoinAlias(() => loteProdutoReservaAlias.Tonalidade, () => tonalidadeLoteReservaAlias)
                                    .Left.JoinAlias(() => loteProdutoReservaAlias.Bitola, () => bitolaLoteReservaAlias)
                                    .Left.JoinAlias(() => itemPedidoAlias.SaidaLote, () => saidaLoteProdutoAlias)
                                    .Left.JoinAlias(() => saidaLoteProdutoAlias.LoteProduto, () => loteProdutoSaidaAlias)
                                    .Left.JoinAlias(() => loteProdutoSaidaAlias.Tonalidade, () => tonalidadeLoteSaidaAlias)
                                    .Left.JoinAlias(() => loteProdutoSaidaAlias.Bitola, () => bitolaLoteSaidaAlias)
                                    .Where(() => pedidoAlias.Cliente.Codigo == filtros.CodigoCliente)
                                    .Where(() => pedidoAlias.Situacao == GalraRo.Comum.SituacaoVenda.AguardandoFaturamento)
                                    .Where(() => pedidoAlias.VendaEspecial != 1 || pedidoAlias.VendaEspecial == null)
                                    .OrderBy(() => vendaAlias.Data).Desc
                                    .OrderBy(() => pedidoAlias.Numero).Asc;

            // The date bounds cover whole days: the start is moved to midnight and the end to the
            // last time of its day, so a sale late on DataFinal is still included.
            if (filtros.DataInicial != null)
            {
                query.Where(() => vendaAlias.Data >= filtros.DataInicial.Value.GetWithoutTime());
            }

            if (filtros.DataFinal != null)
            {
                query.Where(() => vendaAlias.Data <= filtros.DataFinal.Value.ToLastDayTime());
            }

            // Restricts to a list of product codes; a null or empty list adds no restriction at
            // all, rather than matching nothing.
            if (filtros.CodigosProdutos != null && filtros.CodigosProdutos.Any())
            {
                query.WhereRestrictionOn(() => itemPedidoAlias.Produto.Codigo).IsInG(filtros.CodigosProdutos);
            }

            if (!string.IsNullOrEmpty(filtros.CodigoProduto))
            {
                query.Where(() => produtoAlias.Codigo == filtros.CodigoProduto);
            }

            if (!string.IsNullOrEmpty(filtros.DescricaoProduto))
            {
                // Prefix match ignoring case, so a search for the start of a description matches
                // longer descriptions that begin with it.
                query.WhereRestrictionOn(() => produtoAlias.Descricao).IsInsensitiveLike(filtros.DescricaoProduto, MatchMode.Start);
            }

            if (!string.IsNullOrEmpty(filtros.ReferenciaProduto))
            {
                query.Where(() => produtoAlias.Referencia == filtros.ReferenciaProduto);
            }

            if (!string.IsNullOrEmpty(filtros.ClasseProduto))
            {
                // Dots are removed before matching, so a class typed as "01.02" is searched as the
                // prefix "0102" of the stored class code.
                query.WhereRestrictionOn(() => classeAlias.Codigo).IsInsensitiveLike(filtros.ClasseProduto.Replace(".", ""), MatchMode.Start);
            }

            if (filtros.CodigoFornecedor != null)
            {
                query.Where(() => fornecedorAlias.Codigo == filtros.CodigoFornecedor);
            }

            // When all three parameters hold the values tested here, only orders that have an exit
            // invoice that is confirmed, not cancelled and marked as emitted are listed. The
            // subquery correlates on the order number.
            if (Parametro.Obter("CUSTO_PARA_GERAR_MARKUP") == "28889" && Parametro.Obter("VISUALIZA_MARKUP_PRODUTO_ORCAMENTO") == "S" &&
                Parametro.Obter("DESABILITAR_PAGINA_ORDEM_SEPARACAO_CONFERENCIA_SAIDA") == "S")
            {
                query.WithSubquery.WhereExists(QueryOver.Of(() => nfSaida)
                                                        .Where(() => nfSaida.Pedido.Numero == pedidoAlias.Numero)
                                                        .Where(() => nfSaida.Confirmada == true)
                                                        .Where(() => nfSaida.DataCancelamento == null)
                                                        .Where(() => nfSaida.NotaFiscalEmitida == 1)
                                                        .Select(Projections.Property(() => nfSaida.Pedido.Numero)));                
            }

            // AliasToBeanResultTransformer sets each ItemPedidoContract property named in
            // WithAlias from its column. A renamed contract property must be renamed here as well,
            // or the transform fails.
            query.SelectList(f => f
                                .Select(() => vendaAlias.Data).WithAlias(() => itemPedido.DataVenda)
                                .Select(() => pedidoAlias.Numero).WithAlias(() => itemPedido.NumeroPedido)
                                .Select(() => vendedorAlias.Nome).WithAlias(() => itemPedido.NomeVendedor)
                                .Select(() => itemPedidoAlias.Quantidade).WithAlias(() => itemPedido.Quantidade)
                                .Select(() => produtoAlias.Referencia).WithAlias(() => itemPedido.ReferenciaProduto)
                                .Select(() => produtoAlias.Codigo).WithAlias(() => itemPedido.CodigoProduto)
                                .Select(() => produtoAlias.Descricao).WithAlias(() => itemPedido.DescricaoProduto)
                                .Select(() => itemPedidoAlias.Preco).WithAlias(() => itemPedido.Preco)
                                .Select(() => loteProdutoReservaAlias.Nome).WithAlias(() => itemPedido.LoteReserva)
                                .Select(() => loteProdutoReservaAlias.Quantidade).WithAlias(() => itemPedido.QuantidadeReservaLote)
                                .Select(() => bitolaLoteReservaAlias.Nome).WithAlias(() => itemPedido.NomeBitolaReserva)
                                .Select(() => tonalidadeLoteReservaAlias.Nome).WithAlias(() => itemPedido.NomeTonaliadeReserva)
                                .Select(() => reservaLoteProdutoAlias.Quantidade).WithAlias(() => itemPedido.QuantidadeItemReservaLote)
                                .Select(() => loteProdutoSaidaAlias.Nome).WithAlias(() => itemPedido.LoteSaida)
                                .Select(() => loteProdutoSaidaAlias.Quantidade).WithAlias(() => itemPedido.QuantidadeSaidaLote)
                                .Select(() => reservaLoteProdutoAlias.ControleValidade).WithAlias(() => itemPedido.ControleValidadeLote)
                                .Select(() => bitolaLoteSaidaAlias.Nome).WithAlias(() => itemPedido.NomeBitolaSaida)
                                .Select(() => tonalidadeLoteSaidaAlias.Nome).WithAlias(() => itemPedido.NomeTonaliadeSaida)
                                .Select(() => loteProdutoReservaAlias.Validade).WithAlias(() => itemPedido.ValidadeLote)
                                .Select(() => saidaLoteProdutoAlias.Quantidade).WithAlias(() => itemPedido.QtdeItemSaidaLote))
                            .TransformUsing(new NHibernate.Transform.AliasToBeanResultTransformer(typeof(ItemPedidoContract)));

            // Pages the projected query using the requested page number and size, for example page
            // 2 with size 20 giving rows 21 to 40 of the ordered result.
            PageMessage<ItemPedidoContract> page = query.Page<ItemPedidoContract, ItemPedido>(new PageMessage
            {
                ActualPage = filtros.NumeroPagina,
                PageSize = filtros.TamanhoPagina
            });

            //corrige valores
            foreach (ItemPedidoContract item in page.Entities)
            {
                // Bitola and tonalidade names equal to the "#Apagado#" marker are shown as empty
                // text instead.
                if (item.NomeBitolaSaida == "#Apagado#")
                {
                    item.NomeBitolaSaida = string.Empty;
                }

                if (item.NomeBitolaReserva == "#Apagado#")
                {
                    item.NomeBitolaReserva = string.Empty;
                }

                if (item.NomeTonaliadeSaida == "#Apagado#")
                {
                    item.NomeTonaliadeSaida = string.Empty;
                }

                if (item.NomeTonaliadeReserva == "#Apagado#")
                {
                    item.NomeTonaliadeReserva = string.Empty;
                }

                // The lot expiry date is shown only when the reservation has validity control set
                // to a non-zero value; otherwise it is cleared.
                if (item.ControleValidadeLote == null || item.ControleValidadeLote == 0)
                {
                    item.ValidadeLote = null;
                }
            }

            // An empty page is reported as RegisterNotFoundException rather than returned, so
            // callers must catch it to show "no purchases".
            if (page == null || !page.HasEntities)
            {
                throw new RegisterNotFoundException();
            }

            return page;
        }

        /// <summary>
        /// Pesquisar os itens de pedidos do cliente que sao produtos com data de entrega em aberto
        /// </summary>
        /// <param name="codigoCliente">Codigo do cliente que sera pesquisado os itens do pedido</param>
        /// <param name="codigosProdutos">Lista dos codigos de produtos</param>
        /// <returns>Lista de itens de pedidos</returns>
        public IList<ItemPedido> ListarPendentesEntregaPorClienteProdutos(int codigoCliente, IList<string> codigosProdutos)
        {
            // Returns items that are not yet invoiced, on orders awaiting invoicing for this
            // client and these products. Only operation types whose HierarquiaNumero starts with
            // "2" are kept, for example "2" or "2.1".
            Pedido p = null;
            ItemPedido ip = null;
            Produto prod = null;
            TipoOperacao tpo = null;

            return Session.QueryOver(() => ip)
                .JoinAlias(() => ip.Pedido, () => p)
                .JoinAlias(() => p.TipoOperacao, () => tpo)
                .JoinAlias(() => ip.Produto, () => prod)
                .Where(() => ip.SituacaoFaturamento == GalraRo.Comum.SituacaoDeFaturamentoItemPedido.NaoFaturado)
                .Where(() => p.Situacao == GalraRo.Comum.SituacaoVenda.AguardandoFaturamento)
                .WhereRestrictionOn(() => tpo.HierarquiaNumero).IsInsensitiveLike("2", MatchMode.Start)
                .Where(() => p.Cliente.Codigo == codigoCliente)
                .WhereRestrictionOn(() => ip.Produto.Codigo).IsInG(codigosProdutos)
                .List();
        }

        /// <summary>
        /// Pesquisar as ultimas compras de um cliente
        /// </summary>
        /// <param name="codigoCliente">Codigo do cliente que sera pesquisado os itens do pedido</param>
        /// <param name="tamanhoPagina">Número de registro que devem ser retornados</param>
        /// <returns>PageMessage de ItemPedidoContract</returns>
        public PageMessage<ItemPedidoContract> ListarUltimasComprasCliente(int codigoCliente, int tamanhoPagina)
        {
            // No date or product filters are set, so the base filters and the newest-first
            // ordering of ListarComprasCliente decide which purchases come first. An empty result
            // still throws RegisterNotFoundException.
            return ListarComprasCliente(new GalraRo.Cliente.Contratos.ListarComprasContract 
            {
                CodigoCliente = codigoCliente,
                NumeroPagina = 1,
                TamanhoPagina = tamanhoPagina
            });
        }

        /// <summary>
        /// Lista os itens pendentes de estoque de um pedido.
        /// </summary>
        /// <param name="numeroPedido">Numero do pedido</param>
        /// <returns>Lista de itens</returns>
        public IEnumerable<ItemPedido> ListarItensPendenteEstoque(int numeroPedido)
        {
            ItemPedido itemPedidoAlias = null;
            Pedido pedidoAlias = null;
            Produto produtoAlias = null;
            FilialOrcamento filialAlias = null, filialRetirada = null, filialTransferencia = null;

            // Items flagged "*" in PendenteEstoque are the pending ones. Filial is an inner join,
            // so items without a filial are excluded, while retirada and transferencia filiais are
            // optional.
            var itens = Session.QueryOver(() => itemPedidoAlias)
                                .JoinAlias(() => itemPedidoAlias.Pedido, () => pedidoAlias)
                                .JoinAlias(() => itemPedidoAlias.Produto, () => produtoAlias)
                                .JoinAlias(() => itemPedidoAlias.Filial, () => filialAlias)
                                .Left.JoinAlias(() => itemPedidoAlias.FilialRetirada, () => filialRetirada)
                                .Left.JoinAlias(() => itemPedidoAlias.FilialTransferencia, () => filialTransferencia)
                                .Where(() => pedidoAlias.Numero == numeroPedido)
                                .Where(() => itemPedidoAlias.PendenteEstoque == "*")
                                .List();

            // No pending item raises RegisterNotFoundException instead of returning an empty list.
            if (itens == null || !itens.Any())
            {
                throw new RegisterNotFoundException();
            }

            return itens;
        }

        /// <summary>
        /// Obtem o numero da nota se o item estiver em transito
        /// </summary>
        /// <param name="codigoItem">identificador do item</param>
        /// <returns>Numero da nota fiscal que esta movimentando o item</returns>
        public int ItemPedidoEmTransito(int codigoItem)
        {
            ItemPedido itemPedidoAlias = null;
            NotaFiscalSaida notaFiscalRetiradaAlias = null, notaFiscalsaidaTransferencia = null;
            NotaFiscalEntrada notaFiscalEntradaAlias = null;

            // Filtering on columns of the left-joined retirada invoice means only items that have
            // one are kept: a missing invoice gives a null Confirmada, which fails the "= false"
            // test. The returned value is the number of the transfer invoice.
            var query = Session.QueryOver(() => itemPedidoAlias)
                                .Left.JoinAlias(() => itemPedidoAlias.NotaFiscalRetirada, () => notaFiscalRetiradaAlias)
                                .Left.JoinAlias(() => itemPedidoAlias.NotaFiscalTransferencia, () => notaFiscalsaidaTransferencia)
                                .Left.JoinAlias(() => notaFiscalRetiradaAlias.NotaFiscalEntrada, () => notaFiscalEntradaAlias)
                                .Where(() => itemPedidoAlias.Codigo == codigoItem)
                                .WhereRestrictionOn(() => notaFiscalRetiradaAlias.DataCancelamento).IsNull
                                .Where(() => notaFiscalRetiradaAlias.Confirmada == false)
                                .Select(Projections.Property(() => notaFiscalsaidaTransferencia.Numero));

            // When no row matches, SingleOrDefault<int> gives 0, so 0 means the item is not in
            // transit.
            return query.SingleOrDefault<int>();
        }

        /// <summary>
        /// The Spring transaction runs at read-uncommitted isolation. The UPDLOCK and HOLDLOCK
        /// hints on the MAX reads still hold their locks until this transaction ends.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public ItemPedido ClonarEGravar(int codigoItem)
        {
            // Performance log entries trace each step of the clone.
            LogHelper.Performance<ItemPedidoRepository>(string.Format("Ficha 404597 - ClonarEGravar - INICIO - codigoItem={0}", codigoItem));

            //Busca item original
            var itemClonado = Repository.Obter(codigoItem);

            // The copy drops its lot reservation, lot exit and the three invoice links, so the new
            // item starts unattached to stock movements and invoices. The object is then evicted
            // so the session stops tracking the original row before its key is changed.
            itemClonado.SaidaLote = null;
            itemClonado.ReservaLote = null;
            itemClonado.NotaFiscalRetirada = null;
            itemClonado.NotaFiscalTransferencia = null;
            itemClonado.NotaFiscalFaturamento = null;
            //Limpa a consulta
            this.Session.Evict(itemClonado);

            LogHelper.Performance<ItemPedidoRepository>("Ficha 404597 - ClonarEGravar -  itemClonado.ItensFaturados = null");
            // The new key is the current highest item code plus one, read after the original is
            // evicted; on an empty table ISNULL gives 0, so the first clone gets code 1. The
            // maximum is read with update and range locks held until the transaction ends, so
            // other callers and inserts above it wait until this clone is committed.
            var sqlMaiorItem = this.Session.CreateSQLQuery("SELECT ISNULL(MAX(ITEM), 0) ITEM FROM ITEMCLICAD WITH (UPDLOCK, HOLDLOCK)");
            var codigoItemClonado = sqlMaiorItem.UniqueResult<int>() + 1;
            LogHelper.Performance<ItemPedidoRepository>($"Ficha 404597 - ClonarEGravar -   = {codigoItemClonado}");
            //Seta a primary key
            itemClonado.Codigo = codigoItemClonado;

            LogHelper.Performance<ItemPedidoRepository>("Ficha 404597 - ClonarEGravar -  Antes gravar");
            // The copied state is saved under the new code, then flushed through both the
            // repository and the session, so the row exists before the raw SQL below reads and
            // updates the tables.
            Repository.SaveOrUpdate(itemClonado);

            LogHelper.Performance<ItemPedidoRepository>("Ficha 404597 - ClonarEGravar -  apos gravar");
            Repository.Flush();

            LogHelper.Performance<ItemPedidoRepository>("Ficha 404597 - ClonarEGravar -  flush");
            Session.Flush();           

            // Re-reads the highest ItemPedido code after the flush. With the table locked as
            // above, this is normally the code just assigned, for example 121 when the earlier
            // maximum was 120.
            var codigoItemClonadoNew = Session.QueryOver<ItemPedido>()
                                               .OrderBy(x => x.Codigo)
                                               .Desc
                                               .Select(x => x.Codigo)
                                               .Take(1)
                                               .SingleOrDefault<int>();

            LogHelper.Performance<ItemPedidoRepository>("Ficha 404597 - update ITEMCLICOMPLEMENTO");

            // Complement rows that reference the assigned code are repointed to the re-read
            // highest code. When both values are 121, the rows keep the same RITEM.
            var sqlUpdateItemPedido = this.Session.CreateSQLQuery("UPDATE ITEMCLICOMPLEMENTO SET RITEM = :item " +
                                                                  "WHERE (RITEM = :ritem)");

            sqlUpdateItemPedido.SetInt32("item", codigoItemClonadoNew);
            sqlUpdateItemPedido.SetInt32("ritem", codigoItemClonado);
            sqlUpdateItemPedido.ExecuteUpdate();

            LogHelper.Performance<ItemPedidoRepository>("Ficha 404597 - antes buscar");
            // The clone is returned loaded fresh from the session under the re-read code, not as
            // the evicted object that was saved.
            itemClonado = Repository.Get(codigoItemClonadoNew);

            return itemClonado;
        }

        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public int ObterNumeroProximoItem()
        {
            // Flushing first writes pending inserts, so items added in this session count toward
            // MAX.
            Session.Flush();
            
            // MAX plus one gives the next item number for the whole table. An empty table returns
            // NULL, and its conversion to int is left to UniqueResult. As in ClonarEGravar, the
            // maximum is read with update and range locks held until the transaction ends, so
            // another caller waits for this number's item instead of reading the same maximum.
            var sqlProximoItem = this.Session.CreateSQLQuery("SELECT MAX(item) ITEM FROM ITEMCLICAD WITH (UPDLOCK, HOLDLOCK)");

            var proximoItem = sqlProximoItem.UniqueResult<int>();

            // For example, a highest item of 57 gives 58 as the next number.
            proximoItem++;

            return proximoItem;
        }

        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public void AjustarInsertNoItemCliComplemento(int numeroPedido)
        {
            // The flush makes sure the order's newly inserted items are in ITEMCLICAD before the
            // highest one is looked up.
            Session.Flush();

            // Takes the order's highest item code, for example 301 when the order has items 300
            // and 301.
            var sqlUltimoItemGravado = this.Session.CreateSQLQuery("SELECT TOP 1 ITEM FROM ITEMCLICAD WHERE NUMPED = :numeroPedido " +
                                                                   "ORDER BY ITEM DESC");
            sqlUltimoItemGravado.SetInt32("numeroPedido", numeroPedido);

            var itemGravado = sqlUltimoItemGravado.UniqueResult<int>();

            // Complement rows of this order still carrying RITEM = 0 are linked to that item, so
            // this must run right after the item insert they belong to. If several items were
            // inserted with unlinked complements, all of those complements go to the last item.
            var sqlUpdateItemPedido = this.Session.CreateSQLQuery("UPDATE ITEMCLICOMPLEMENTO SET RITEM = :codigoItem " +
                                                                  "WHERE RITEM = 0 AND NUMPED = :numeroPedido");
            sqlUpdateItemPedido.SetInt32("codigoItem", itemGravado);
            sqlUpdateItemPedido.SetInt32("numeroPedido", numeroPedido);
            sqlUpdateItemPedido.ExecuteUpdate();

            // The second flush leaves the session consistent with the raw update before later work
            // in the same transaction.
            Session.Flush();
        }

        /// <summary>
        /// Returns the item's expected delivery date if set, otherwise its scheduled date,
        /// otherwise null. An unknown order and item pair also gives null.
        /// </summary>
        public DateTime? ObterDataPrevistaOuDataMarcadaItem(int numeroOrcamento, int identificadorItem)
        {
            var itemOriginal = this.Session.QueryOver<ItemPedido>()
                .Where(i => i.Pedido.Numero == numeroOrcamento).And(i => i.Codigo == identificadorItem).SingleOrDefault();

            if (itemOriginal == null)
            {
                return null;
            }

            if(itemOriginal.DataPrevisaoEntrega != null)
            {
                return itemOriginal.DataPrevisaoEntrega;
            }
                        
            if (itemOriginal.DataMarcada != null)
            {
                return itemOriginal.DataMarcada;
            }

            return null;
        }

        /// <summary>
        /// Next remessa is the order's highest remessa plus one, for example 3 when remessas 1 and
        /// 2 exist. An order with no complement rows makes MAX return NULL, and its conversion to
        /// int is left to UniqueResult. This read takes no locks.
        /// </summary>
        public int ObterNumeroProximaRemessa(int numped)
        {
            Session.Flush();

            var sqlProximoItem = this.Session.CreateSQLQuery("SELECT MAX(remessa) ITEM FROM ITEMCLICOMPLEMENTO where numped = :numped");
            sqlProximoItem.SetInt32("numped", numped);

            var proximaRemessa = sqlProximoItem.UniqueResult<int>();

            proximaRemessa++;

            // Flushes again after the read, before returning to the caller.
            Session.Flush();

            return proximaRemessa;
        }
        

        /// <summary>
        /// Same MAX query as ObterNumeroProximaRemessa, but returns the highest remessa itself
        /// without adding one.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public int ObterNumeroUltimaRemessa(int numped)
        {
            Session.Flush();

            var sqlProximoItem = this.Session.CreateSQLQuery("SELECT MAX(remessa) ITEM FROM ITEMCLICOMPLEMENTO where numped = :numped");
            sqlProximoItem.SetInt32("numped", numped);

            var ultimaRemessa = sqlProximoItem.UniqueResult<int>();

            return ultimaRemessa;
        }

        /// <summary>
        /// Take(1) limits the result to one row, so SingleOrDefault returns one item instead of
        /// failing when the pair appears more than once.
        /// </summary>
        public ItemPedido ObterPorPedidoEIdItem(int numeroPedido, int idItem)
        {
            ItemPedido itemPedidoAlias = null;
            Pedido pedidoAlias = null;

            var query = this.Session.QueryOver(() => itemPedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Pedido, () => pedidoAlias)
                .Where(() => itemPedidoAlias.Codigo == idItem)
                .Where(() => pedidoAlias.Numero == numeroPedido);
            
            return query.Take(1).SingleOrDefault();
        }

        /// <summary>
        /// Returns every item of the order with this code, so a count above one shows the duplicate
        /// that ObterPorPedidoEIdItem hides by taking only the first row.
        /// </summary>
        public IEnumerable<ItemPedido> ListarItensComErroDuplicidade(int idItem, int numeroPedido)
        {
            ItemPedido itemPedidoAlias = null;
            Pedido pedidoAlias = null;

            IList<ItemPedido> itens = this.Session.QueryOver(() => itemPedidoAlias)
                .JoinAlias(() => itemPedidoAlias.Pedido, () => pedidoAlias)
                .Where(() => pedidoAlias.Numero == numeroPedido)
                .Where(() => itemPedidoAlias.Codigo == idItem)
                .List();

            return itens;
        }

        /// <summary>
        /// Sets the remessa of every complement row whose RITEM is this item. The filter has no
        /// order number, so it relies on item codes being unique across the table.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public void DefinirNovoNumeroRemessa(int numeroProximaRemessa, int idItem)
        {
            // Flushing before and after keeps pending session changes and this raw update in a
            // consistent order within the transaction.
            Session.Flush();

            var sqlUpdateItemPedido = this.Session.CreateSQLQuery("UPDATE ITEMCLICOMPLEMENTO SET REMESSA = :numeroProximaRemessa " +
                                                                  "WHERE RITEM = :idItem");
            sqlUpdateItemPedido.SetInt32("numeroProximaRemessa", numeroProximaRemessa);
            sqlUpdateItemPedido.SetInt32("idItem", idItem);
            sqlUpdateItemPedido.ExecuteUpdate();

            Session.Flush();
        }
    }
}
