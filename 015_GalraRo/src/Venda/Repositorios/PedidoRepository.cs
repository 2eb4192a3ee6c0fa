/*
 * Reads and updates sales orders (Pedido) through an NHibernate session, using QueryOver criteria
 * for entity lookups and hand-written SQL Server queries for the order, item, load and integration
 * tables. Most methods are reads: new order numbers, single-order lookups, open-order checks, the
 * discount percentage, and paged listings of loads and orders waiting for conference, routing or
 * billing. The listings are built into nested contracts by running follow-up queries for each
 * returned row. The paged SQL listings share one pattern: a ROW_NUMBER CTE named paginacao, a
 * total count repeated on every row, and a window computed from :tamanhoPagina and :numeroPagina.
 * Writes are limited to setting the maintenance situation and changing an order's branch through
 * an InvokeContext call.
 */
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Core.Validators;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Data.NHibernate.Transform;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Entities.Venda;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Venda;
using GalraRo.Fiscal.Contratos;
using GalraRo.Integracao.Contratos;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Empresa;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Venda.Contratos.Orcamento;
using Newtonsoft.Json;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Criterion.Lambda;
using NHibernate.Transform;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
namespace GalraRo.Venda.Repositorios
{
    /// <summary>
    /// Every method works through the Session inherited from RepositoryBase&lt;Pedido&gt;, and the
    /// class declares no fields. Each call builds its own query, and the only state that calls
    /// share is that session and its current transaction.
    /// </summary>
    public class PedidoRepository : RepositoryBase<Pedido>, GalraRo.Repositorios.Venda.Orcamento.IPedidoRepository
    {
        /// <summary>
        /// The highest number is read with NOLOCK inside a read-uncommitted transaction. Rows that
        /// other transactions have inserted but not yet committed are therefore included in the
        /// MAX.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public int ObterNovoNumeroPedido()
        {
            // Flushing first sends inserts and updates pending in this session to the database, so
            // orders created earlier in the same session are seen by the raw SQL MAX below.
            this.Session.Flush();
            int num = this.Session.CreateSQLQuery("Select Max(NumPed) from PediClicad (NOLOCK)")
            .UniqueResult<int>();
            // The next number is the highest one plus one. For example, a MAX of 41 returns 42,
            // while a negative result is returned unchanged.
            if (num >= 0)
                ++num;
            // The value 7 is skipped, so a MAX of 6 yields 8 and this method never returns 7. The
            // same value is treated as "no order" elsewhere in the class, as in the > 0 && != 7
            // checks.
            if (num == 7)
                num = 8;
            return num;
        }
        /// <summary>
        /// Returns the OID of the branch row whose FILIAL code matches the order's branch. The
        /// result is 0 for a number of 0 or less, for 7, or when the OID found is not above 7.
        /// </summary>
        public int ObterOidFilialPedido(int numeroPedido)
        {
            int num = 0;
            if (numeroPedido > 0 && numeroPedido != 7)
            {
                // numeroPedido is an int, so interpolating it puts only digits into the SQL. The
                // branch is reached by joining on the FILIAL code stored on the order row.
                int oid = this.Session.CreateSQLQuery($"SELECT F.OID\r\n                FROM PEDICLICAD P (NOLOCK)\r\n                    JOIN FILIALCAD F (NOLOCK) ON F.FILIAL = P.FILIAL\r\n                WHERE P.NUMPED = {numeroPedido}")
                .UniqueResult<int>();
                // Only OIDs above 7 are accepted. A value of 7 or lower leaves the result at 0,
                // which callers cannot tell apart from "order not found".
                if (oid > 7)
                    num = oid;
            }
            return num;
        }
        /// <summary>
        /// Answers whether a client has recent open orders that belong to a seller other than
        /// codigoVendedor. It returns true when at least one such order exists within the last 30
        /// days.
        /// </summary>
        public bool ExistemPedidosEmAbertoParaVendedorDiferente(
        int codigoCliente,
        string codigoVendedor)
        {
            // These null locals are only names inside the expressions. NHibernate turns them into
            // query aliases, which lets the item subquery refer to pedidoAlias.Numero of the outer
            // order.
            Pedido pedidoAlias = (Pedido)null;
            ItemPedido itemPedidoAlias = (ItemPedido)null;
            // The window starts 30 days back at midnight. Called at 15:00 on the 31st of a month,
            // the earliest DataCriacao allowed is 00:00 on the 1st.
            DateTime dataInicial = DateTime.Now.AddDays(-30.0);
            dataInicial = new DateTime(dataInicial.Year, dataInicial.Month, dataInicial.Day);
            // An order counts as open when its Situacao is not Faturado,
            // ConfirmacaoMontagemOrcamentoInterno or Cancelado, and at least one item still has
            // QuantidadeRestanteEntrega above zero. The item code projection only gives the EXISTS
            // subquery a select list.
            IQueryOver<Pedido, Pedido> queryOver = this.Session.QueryOver<Pedido>((Expression<Func<Pedido>>)(() => pedidoAlias))
            .Where((Expression<Func<bool>>)(() => pedidoAlias.Vendedor.Codigo != codigoVendedor))
            .Where((Expression<Func<bool>>)(() => pedidoAlias.DataCriacao >= dataInicial))
            .WhereRestrictionOn((Expression<Func<object>>)(() => pedidoAlias.Situacao)).Not
            .IsInG<SituacaoVenda>(new List<SituacaoVenda>() { SituacaoVenda.Faturado, SituacaoVenda.ConfirmacaoMontagemOrcamentoInterno, SituacaoVenda.Cancelado })
            .WithSubquery.WhereExists<ItemPedido>(QueryOver.Of<ItemPedido>((Expression<Func<ItemPedido>>)(() => itemPedidoAlias))
                .Where((Expression<Func<bool>>)(() => itemPedidoAlias.Pedido.Numero == pedidoAlias.Numero))
                .Where((Expression<Func<bool>>)(() => itemPedidoAlias.QuantidadeRestanteEntrega > 0.0))
                .Select((IProjection[])new IProjection[1]
                {
                    (IProjection) Projections.Property((Expression<Func<object>>) (() => itemPedidoAlias.Codigo))
                }));
            // A client code above 7 restricts the check to that client. Any other code, such as 0,
            // runs the check over every order whose client code is above 7, so the question is
            // asked across all clients.
            if (codigoCliente > 7)
                queryOver.Where((Expression<Func<bool>>)(() => pedidoAlias.Cliente.Codigo == codigoCliente));
            else
                queryOver.Where((Expression<Func<bool>>)(() => pedidoAlias.Cliente.Codigo > 7));
            // Orders of codigoVendedor are already filtered out, so any distinct seller count
            // above zero means another seller holds a matching open order. With no matching row,
            // SingleOrDefault<int> gives 0, which is read as false.
            int quantidadeVendedores = queryOver.Select((IProjection[])new IProjection[1]
            {
                (IProjection) Projections.CountDistinct((Expression<Func<object>>) (() => pedidoAlias.Vendedor.Codigo))
            }).SingleOrDefault<int>();
            return quantidadeVendedores > 0;
        }
        /// <summary>
        /// Pages open orders with raw SQL. Filters come from the contract: client, branch, an order
        /// date range defaulting to the last 90 days, page number and page size. TotalRecords from
        /// the first row becomes the page total.
        /// </summary>
        public PageMessage<PedidoEmAbertoContract> ListarPedidosEmAberto(
        ListarPedidosEmAbertoContract filtros)
        {
            // str1 collects extra WHERE conditions, and each placeholder is appended only for a
            // filter that is present. The same conditions decide below which parameters get bound,
            // so adding a filter means changing both places.
            string str1 = string.Empty;
            if (filtros.CodigoCliente > 7)
                str1 += " AND P.CODCLIE = :oidCliente";
            else
                str1 += " AND P.CODCLIE > 7";
            if (!string.IsNullOrEmpty(filtros.CodigoFilial))
                str1 += " AND P.FILIAL = :codigoFilial";
            // The start date always takes part in the query. It defaults to 90 days back at
            // midnight and is replaced by DataInicial when given, while the end date is added only
            // when DataFinal has a value.
            string str2 = str1 + " AND dtPedido >= :dataPedidoInicial";
            DateTime dateTime = DateTime.Now.AddDays(-90.0);
            DateTime dataPedidoInicial = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
            if (filtros.DataInicial.HasValue)
                dataPedidoInicial = filtros.DataInicial.Value;
            if (filtros.DataFinal.HasValue)
                str2 += " AND dtPedido <= :dataPedidoFinal";
            // A page number below 1 is changed to 1 on the caller's contract object itself. The
            // page size is used as given.
            if (filtros.NumeroPagina <= 0)
                filtros.NumeroPagina = 1;
            // num1 is the 1-based index of the first record on the page. With page size 20 and
            // page 3 it is 20*2+1 = 41, matching the SQL window BETWEEN 41 AND 60.
            int num1 = filtros.TamanhoPagina * (filtros.NumeroPagina - 1) + 1;
            // Rows are numbered by NUMPED descending, so the newest numbers come first.
            // TotalRecords counts the whole CTE before the page window is applied and is repeated
            // on every returned row. Situations '2', 'M' and '3' are excluded, and an order needs
            // at least one item with QUANT - QUANTENT above zero.
            ISQLQuery sqlQuery = this.Session.CreateSQLQuery("WITH paginacao AS (SELECT ROW_NUMBER() OVER ( order by numped desc ) as 'RowNumber',  \r\n\r\n                P.NUMPED Numero, P.DTPEDIDO DataCriacao, V.NOME NomeVendedor, P.VALPED Valor, P.dtvalidade DataValidade\r\n                FROM PEDICLICAD P (NOLOCK)\r\n\t                JOIN VENDEDOCAD V (NOLOCK) ON V.CODVEND = P.CODVEND\r\n                WHERE  P.NUMPED > 0 AND P.NUMPED <> 7\r\n\t               AND P.SITVEN NOT IN  ('2', 'M', '3') " + str2 + "\r\n                   AND EXISTS( SELECT 1 FROM ITEMCLICAD I (NOLOCK) WHERE I.NUMPED = P.NUMPED AND I.QUANT - I.QUANTENT > 0) \r\n\r\n                ) SELECT (SELECT COUNT(1) FROM Paginacao) TotalRecords,* FROM Paginacao  WHERE RowNumber BETWEEN ((:tamanhoPagina * :numeroPagina)-:tamanhoPagina+1) AND (:tamanhoPagina * :numeroPagina)  ORDER BY RowNumber ");
            if (filtros.CodigoCliente > 7)
                sqlQuery.SetInt64("oidCliente", (long)filtros.CodigoCliente);
            if (!string.IsNullOrEmpty(filtros.CodigoFilial))
                sqlQuery.SetString("codigoFilial", filtros.CodigoFilial);
            sqlQuery.SetDateTime("dataPedidoInicial", dataPedidoInicial);
            // The end date is stretched to the last second of its day. A DataFinal at 00:00
            // becomes 23:59:59 of the same day, so orders from that entire day are included.
            if (filtros.DataFinal.HasValue)
                sqlQuery.SetDateTime("dataPedidoFinal", filtros.DataFinal.Value.AddDays(1.0).AddSeconds(-1.0));
            sqlQuery.SetInt64("numeroPagina", (long)filtros.NumeroPagina);
            sqlQuery.SetInt64("tamanhoPagina", (long)filtros.TamanhoPagina);
            // AliasToBean sets properties of PedidoEmAbertoContract by matching the SQL column
            // aliases by name. Every alias, including RowNumber and TotalRecords, therefore needs
            // a matching settable property.
            sqlQuery.SetResultTransformer(Transformers.AliasToBean(typeof(PedidoEmAbertoContract)));
            IList<PedidoEmAbertoContract> emAbertoContractList = sqlQuery.List<PedidoEmAbertoContract>();
            // An empty page reports a total of 0. Otherwise the total is read from the first row,
            // because the SQL repeats the same count on every row.
            int num2 = 0;
            if (emAbertoContractList.HasItems())
                num2 = (int)emAbertoContractList[0].TotalRecords;
            return new PageMessage<PedidoEmAbertoContract>(num1, filtros.TamanhoPagina, num2, emAbertoContractList, filtros.NumeroPagina);
        }
        /// <summary>
        /// Works like ExistemPedidosEmAbertoParaVendedorDiferente, but with no 30-day window and no
        /// seller excluded. Only Faturado and ConfirmacaoMontagemOrcamentoInterno are left out, so
        /// a Cancelado order with remaining quantity still counts here.
        /// </summary>
        public bool PossuiPedidosEmAbertoParaMultiplosVendedores(int codigoCliente)
        {
            Pedido pedidoAlias = (Pedido)null;
            ItemPedido itemPedidoAlias = (ItemPedido)null;
            IQueryOver<Pedido, Pedido> queryOver = this.Session.QueryOver<Pedido>((Expression<Func<Pedido>>)(() => pedidoAlias))
            .WhereRestrictionOn((Expression<Func<object>>)(() => pedidoAlias.Situacao)).Not
            .IsInG<SituacaoVenda>(new List<SituacaoVenda>() { SituacaoVenda.Faturado, SituacaoVenda.ConfirmacaoMontagemOrcamentoInterno })
            .WithSubquery.WhereExists<ItemPedido>(QueryOver.Of<ItemPedido>((Expression<Func<ItemPedido>>)(() => itemPedidoAlias))
                .Where((Expression<Func<bool>>)(() => itemPedidoAlias.Pedido.Numero == pedidoAlias.Numero))
                .Where((Expression<Func<bool>>)(() => itemPedidoAlias.QuantidadeRestanteEntrega > 0.0))
                .Select((IProjection[])new IProjection[1]
                {
                    (IProjection) Projections.Property((Expression<Func<object>>) (() => itemPedidoAlias.Codigo))
                }));
            // The client rule is the same as in ExistemPedidosEmAbertoParaVendedorDiferente. A
            // code above 7 selects one client, and any other value checks every order whose client
            // code is above 7.
            if (codigoCliente > 7)
                queryOver.Where((Expression<Func<bool>>)(() => pedidoAlias.Cliente.Codigo == codigoCliente));
            else
                queryOver.Where((Expression<Func<bool>>)(() => pedidoAlias.Cliente.Codigo > 7));
            // This counts the distinct sellers of the matching open orders. The method returns
            // true only when there are several.
            int multiplosVendedor = queryOver.Select((IProjection[])new IProjection[1]
            {
                (IProjection) Projections.CountDistinct((Expression<Func<object>>) (() => pedidoAlias.Vendedor.Codigo))
            }).SingleOrDefault<int>();
            return multiplosVendedor > 1;
        }
        /// <summary>
        /// Returns the numbers of all orders whose NumeroPedidoGerado equals numeroPedido. The list
        /// is empty when there are none.
        /// </summary>
        public IList<int> ListarOrcamentosUnificadosPorNumeroPedido(int numeroPedido)
        {
            Pedido pedidoAlias = (Pedido)null;
            return Session.QueryOver < Pedido >( (Expression < Func < Pedido > >)(() => pedidoAlias))
            .Where((Expression<Func<bool>>)(() => pedidoAlias.NumeroPedidoGerado == numeroPedido))
            .Select((IProjection[])new IProjection[1]
            {
        (IProjection) Projections.Property((Expression<Func<object>>) (() => pedidoAlias.Numero))
            }).List<int>();
        }
        /// <summary>
        /// Take(1) limits the query to one row, so SingleOrDefault receives at most one order and
        /// returns null when none matches. With the default somenteLeitura = true the entity is
        /// loaded read-only, and the session does not write changes made to it back on flush.
        /// Callers that edit and save the order must pass false.
        /// </summary>
        public Pedido Obter(int numeroPedido, bool somenteLeitura = true)
        {
            Pedido pedidoAlias = (Pedido)null;
            IQueryOver<Pedido, Pedido> queryOver = (IQueryOver<Pedido, Pedido>)((IQueryOver<Pedido, Pedido>)this.Session.QueryOver<Pedido>((Expression<Func<Pedido>>)(() => pedidoAlias)).Where((Expression<Func<bool>>)(() => pedidoAlias.Numero == numeroPedido)))
            .Take(1);
            if (somenteLeitura)
                queryOver.ReadOnly();
            Pedido pedido = queryOver.SingleOrDefault<Pedido>();
            return pedido;
        }
        /// <summary>
        /// Projects only SituacaoManutencao instead of loading the whole order. The value is
        /// returned with trailing and leading spaces trimmed, and it is null when no order matches
        /// or the column is null.
        /// </summary>
        public string ObterSitManut(int numeroPedido)
        {
            Pedido pedidoAlias = (Pedido)null;
            string str = ((IQueryOver<Pedido, Pedido>)this.Session.QueryOver<Pedido>((Expression<Func<Pedido>>)(() => pedidoAlias)).Where((Expression<Func<bool>>)(() => pedidoAlias.Numero == numeroPedido))
            .Select((IProjection[])new IProjection[1]
            {
        (IProjection) Projections.Property((Expression<Func<object>>) (() => pedidoAlias.SituacaoManutencao))
            })).SingleOrDefault<string>();
            return str != null ? str.Trim() : (string)null;
        }

        /// <summary>
        /// Reads only the seller code of the order, trimmed in the same way. The result is null
        /// when the order does not exist.
        /// </summary>
        public string ObterCodigoVendedor(int numeroPedido)
        {
            Pedido pedidoAlias = (Pedido)null;
            string str = ((IQueryOver<Pedido, Pedido>)this.Session.QueryOver<Pedido>((Expression<Func<Pedido>>)(() => pedidoAlias)).Where((Expression<Func<bool>>)(() => pedidoAlias.Numero == numeroPedido))
            .Select((IProjection[])new IProjection[1]
            {
        (IProjection) Projections.Property((Expression<Func<object>>) (() => pedidoAlias.Vendedor.Codigo))
            })).SingleOrDefault<string>();
            return str != null ? str.Trim() : (string)null;
        }

        /// <summary>
        /// Pages ControleIntegracao records for the requested integration that carry the fixed
        /// operation and status OIDs shown and a non-empty related key. The records can be further
        /// limited by a DataStatus range.
        /// </summary>
        public PageMessage<GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao> ObterMontagemDeCargaExcluidas(
        FiltrosDocumentoSaidaContract filtros)
        {
            GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao controleIntegracaoAlias = (GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao)null;
            IQueryOver<GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao, GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao> queryOver = this.Session.QueryOver<GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao>((Expression<Func<GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao>>)(() => controleIntegracaoAlias)).Where((Expression<Func<bool>>)(() => controleIntegracaoAlias.OidIntegracao == filtros.OidIntegracao))
            .Where((Expression<Func<bool>>)(() => controleIntegracaoAlias.OidOperacao == 38658))
            .Where((Expression<Func<bool>>)(() => controleIntegracaoAlias.OidStatus == 38618))
            .Where((Expression<Func<bool>>)(() => controleIntegracaoAlias.ChavePrimariaRelacionada != string.Empty));
            // When DateValidator accepts the pair, each bound that has a value is applied. When it
            // rejects the pair and both dates are present, the period is reported as invalid. A
            // rejected pair with a date missing applies no date filter at all.
            if (DateValidator.ValidarDataInicialDataFinal(filtros.DataInicial, filtros.DataFinal, ""))
            {
                if (filtros.DataInicial.HasValue)
                    queryOver.Where((Expression<Func<bool>>)(() => controleIntegracaoAlias.DataStatus >= filtros.DataInicial));
                if (filtros.DataFinal.HasValue)
                    queryOver.Where((Expression<Func<bool>>)(() => controleIntegracaoAlias.DataStatus <= filtros.DataFinal));
            }
            else if (filtros.DataInicial.HasValue && filtros.DataFinal.HasValue)
                throw new DomainLayerException("Período inválido. Data inicial deve ser menor ou igual a data final.");
            // Sorting by ChavePrimaria gives the pager a fixed order, so records do not move
            // between pages from one request to the next.
            queryOver.OrderBy((Expression<Func<object>>)(() => controleIntegracaoAlias.ChavePrimaria)).Asc<GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao, GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao>();

            // The page number and page size from the filters are passed to the Page extension
            // unchanged, with null as its last argument.
            PageMessage<GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao> page = queryOver.Page<GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao>(new PageMessage()
            {
                ActualPage = filtros.NumeroPagina,
                PageSize = filtros.TamanhoPagina
            }, (Func<NHibernate.Criterion.Lambda.QueryOverProjectionBuilder<GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao>, NHibernate.Criterion.Lambda.QueryOverProjectionBuilder<GalraRo.Domain.Orcamento.Entities.Integracao.ControleIntegracao>>)null);
            return page;
        }
        /// <summary>
        /// Pages loads waiting for conference using the SQL from
        /// ObterQueryListaCargasAguardandoConferencia, then fills each load's Itens through
        /// ObterItensCarga. Each load costs one more query, plus the per-item queries that method
        /// runs.
        /// </summary>
        public PageMessage<CargaIntegracaoContract> ObterCargasAguardandoConferencia(
        int numeroPagina,
        int tamanhoPagina,
        int? oidIntegracao,
        DateTime? dataInicial,
        DateTime? dataFinal,
        DateTime? dataInicialMontagemCarga,
        DateTime? dataFinalMontagemCarga)
        {
            // num is the 1-based index of the first record: page 2 with size 50 gives 51. Unlike
            // the other listings, numeroPagina and tamanhoPagina are not adjusted here.
            int num = tamanhoPagina * (numeroPagina - 1) + 1;
            // The builder binds only the date parameters. The page parameters must be set here
            // before List runs, because the SQL references :numeroPagina and :tamanhoPagina.
            IQuery cargasAguardandoConferencia = this.ObterQueryListaCargasAguardandoConferencia(oidIntegracao, dataInicial, dataFinal, dataInicialMontagemCarga, dataFinalMontagemCarga);
            cargasAguardandoConferencia.SetInt64("numeroPagina", (long)numeroPagina);
            cargasAguardandoConferencia.SetInt64("tamanhoPagina", (long)tamanhoPagina);
            cargasAguardandoConferencia.SetResultTransformer(Transformers.AliasToBean(typeof(CargaIntegracaoContract)));
            IList<CargaIntegracaoContract> cargaIntegracaoContractList = cargasAguardandoConferencia.List<CargaIntegracaoContract>();
            // The whole page is serialized to JSON for the performance log. The cost of this line
            // grows with the page size.
            LogHelper.Performance<PedidoRepository>("Ficha 402122 ==>ObterCargasAguardandoConferencia - retornou listaCargas =" + JsonConvert.SerializeObject(cargaIntegracaoContractList), true);
            // VeioDaControleIntegracao (0 or 1 from the SQL union) chooses which item query
            // ObterItensCarga runs. oidIntegracao is passed along so integration 40037 can
            // restrict items to the orders it recorded.
            foreach (CargaIntegracaoContract integracaoContract in (IEnumerable<CargaIntegracaoContract>)cargaIntegracaoContractList)
                integracaoContract.Itens = this.ObterItensCarga(integracaoContract.NumeroCarga, integracaoContract.VeioDaControleIntegracao, oidIntegracao);
            int num1 = 0;
            // RowsCount is the same full count on every row, so the first row supplies the total.
            // An empty page reports 0.
            if (cargaIntegracaoContractList.HasItems())
                num1 = cargaIntegracaoContractList.ElementAt<CargaIntegracaoContract>(0).RowsCount;
            PageMessage<CargaIntegracaoContract> pageMessage = new PageMessage<CargaIntegracaoContract>(num, tamanhoPagina, num1, cargaIntegracaoContractList, numeroPagina);
            LogHelper.Performance<PedidoRepository>("Ficha 402122 ==>ObterCargasAguardandoConferencia - FIM pag =" + JsonConvert.SerializeObject((object)pageMessage), true);
            return pageMessage;
        }
        /// <summary>
        /// Changes an order's branch by calling TrocarFilial on an "OrcamentoVenda" object through
        /// InvokeContext. Errors reported by that call surface as a DomainLayerException after the
        /// context has been disposed.
        /// </summary>
        public bool TrocarFilial(int numeroPedido, string codigoFilial, string senhaAutorizacao)
        {
            // The pending exclusivity record for the order is removed before the call. It is
            // removed again after a successful call.
            DomainBaseRepository<ControleExclusividade, IControleExclusividadeRepository>.Repository.ExcluirRegistroPendenteOrcamento(numeroPedido);
            bool flag = false;
            string empty = string.Empty;
            // The call is dispatched through dynamic, so the TrocarFilial method and its signature
            // are bound only at run time. A mismatch raises an error when the call is made, not at
            // compile time.
            var session = FenixSession.GetCurrent(true);
            using (InvokeContext invokeContext = new InvokeContext(session, "OrcamentoVenda", false))
            {
                invokeContext.Call((object o) => ((dynamic)o).TrocarFilial(numeroPedido, codigoFilial, senhaAutorizacao), true, false, null, true);
                // Errors are collected as text here instead of being thrown at once. This lets the
                // cleanup calls and the disposal of the using block run first.
                if (invokeContext.HasErrors)
                    empty = invokeContext.GetErrors();
                flag = true;
                // LimparPropriedades and Destroy release the invoked object. Any exception from
                // them is swallowed, so a cleanup failure never replaces the result of
                // TrocarFilial.
                try
                {
                    invokeContext.CallWithouException((object o) => ((dynamic)o).LimparPropriedades(), null);
                    invokeContext.CallWithouException((object o) => ((dynamic)o).Destroy(), null);
                }
                catch (Exception)
                {
                }
            }
            // A non-empty error text is thrown as a DomainLayerException. In that case the second
            // removal of the exclusivity record is skipped.
            if (empty != string.Empty)
                throw new DomainLayerException(empty);
            if (flag)
                DomainBaseRepository<ControleExclusividade, IControleExclusividadeRepository>.Repository.ExcluirRegistroPendenteOrcamento(numeroPedido);
            // flag is set to true unconditionally after the call. The method therefore returns
            // true whenever it does not throw.
            int num = flag ? 1 : 0;
            return num != 0;
        }

        /// <summary>
        /// Computes the highest discount percentage an order represents: total discount divided by
        /// the total at base price. Example: ValorDesconto 10 and one item of Quantidade 2,
        /// PrecoUnitarioOriginal 50, PercentualFrete 10 and Preco 50 give a base price of 55, a
        /// discount of 10 + 2*(55-50) = 20 and a total of 110. That returns 18.18.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public decimal CalcularPercentualDescontoMaximo(int numeroPedido)
        {
            double val1 = 0.0;
            // Order numbers of 0 or less and 7 return 0 without a query. The same happens when
            // Obter finds no order with that number.
            if (numeroPedido > 0 && numeroPedido != 7)
            {
                // Obter loads the order read-only by default, which suits this read-only
                // transaction. The item collection is then read through the entity.
                Pedido pedido = this.Obter(numeroPedido);
                if (pedido != null && pedido.Numero == numeroPedido)
                {
                    double val2 = pedido.ValorDesconto;
                    double num1 = 0.0;
                    foreach (ItemPedido itemPedido in pedido.Itens)
                    {
                        // The base price is the original unit price. When PercentualFrete is
                        // positive it is raised by that percentage, so 50 with 10% becomes 55.
                        double num2 = (double)itemPedido.PrecoUnitarioOriginal.Value;
                        if (itemPedido.PercentualFrete > 0.0)
                            num2 = (double)itemPedido.PrecoUnitarioOriginal.Value * (1.0 + itemPedido.PercentualFrete / 100.0);
                        // val2 starts from the order-level ValorDesconto and adds each item's
                        // quantity times the gap between base price and charged price. num1 adds
                        // the quantity times the base price.
                        val2 += itemPedido.Quantidade * (num2 - itemPedido.Preco);
                        num1 += itemPedido.Quantidade * num2;
                    }
                    // With no items, or a base total of zero, the division is skipped and the
                    // result stays 0 instead of dividing by zero.
                    if (num1 > 0.0)
                        val1 = val2 / num1 * 100.0;
                    // The percentage is rounded to 2 decimal places while still a double, then
                    // converted to decimal on return.
                    val1 = Math.Round(val1, 2);
                }
            }
            return (decimal)val1;
        }

        /// <summary>
        /// Updates SITMANUT with SQL that bypasses the session's entities. An order already loaded
        /// in this session keeps its old SituacaoManutencao until it is reloaded, and an unknown
        /// number updates no row without any error.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public void DefinirSitManut(int numeroPedido, string sitManut) => this.Session.CreateSQLQuery("UPDATE PEDICLICAD SET SITMANUT = :sitManut WHERE numped = :numeroPedido").SetInt32("numeroPedido", numeroPedido).SetString("sitManut", sitManut).ExecuteUpdate();

        /// <summary>
        /// Builds the SQL, without page binding, for loads waiting for conference. The text depends
        /// on whether oidIntegracao is set, on its value, and on which date filters are present.
        /// Only the date parameters are bound here, so callers must set numeroPagina and
        /// tamanhoPagina.
        /// </summary>
        private IQuery ObterQueryListaCargasAguardandoConferencia(
        int? oidIntegracao,
        DateTime? dataInicial,
        DateTime? dataFinal,
        DateTime? dataInicialMontagemCarga,
        DateTime? dataFinalMontagemCarga)
        {
            string sql = string.Empty;
            // The CTE numbers the rows of the inner union by NumeroCarga, so pages follow
            // ascending load numbers.
            sql = "WITH paginacao AS (SELECT ROW_NUMBER() OVER(ORDER BY tmp.NumeroCarga) as 'RowNumber', * \n";
            // The first branch reads ItemFaturado rows, which are load lines, together with their
            // order item, item complement and order. The transfer note tables are left-joined.
            // When oidIntegracao is set, the join from ObterJoinFilialRetiradaIntegracao is added,
            // which keeps only items whose pickup branch has the required additional data.
            string str = sql + " FROM (\r\n                            SELECT\r\n\t                            Cg.NumeroLista as NumeroCarga, 0 as VeioDaControleIntegracao\r\n                            FROM\r\n\t                            ItemFaturado Cg                     (NOLOCK)\r\n\t                            JOIN ItemCliCad I                   (NOLOCK) ON I.NumPed        = Cg.Pedido AND I.Item = Cg.Item\r\n\t                            JOIN ItemCliComplemento Itc         (NOLOCK) ON Itc.rItem       = I.Item\r\n\t                            JOIN PediCliCad P                   (NOLOCK) ON P.NumPed        = Cg.Pedido\r\n                               ------ JOIN ComplementoProduto Cp          (NOLOCK) ON Cp.CodPro       = I.CodPro and ISNULL(Cp.TipoComponente, '' ) <> 'C'   /* Ficha 394897 - MANUT-423 - Não podem ir os corantes das tintas */\r\n\t                            LEFT JOIN NfSaidaCad NFS            (NOLOCK) ON NFS.NumPed\t    = Cg.NumPedTransferencia\r\n\t                            LEFT JOIN NfEntraCad NFE            (NOLOCK) ON Nfe.NumOrd\t    = Nfs.numord\r\n\t                            LEFT JOIN ITNFENTCAD ITNFE          (NOLOCK) ON ItNfe.NumOrd    = Nfe.NumOrd ";
            str += oidIntegracao.HasValue ? this.ObterJoinFilialRetiradaIntegracao() : string.Empty;

            // The row conditions drop single items. Each NOT EXISTS check instead scans every
            // ItemFaturado row with the same NumeroLista, so one failing item or order removes the
            // whole load. That load then cannot reach the first branch at all.
            sql = str + "\nWHERE\r\n\t                            Cg.NumeroLista > 0\r\n\t                            AND Cg.Faturado IS NULL\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    /* Item faturado não será exportado. Mas os outros da própria carga, vão. */\r\n\t                            AND Cg.Cancelado IS NULL\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    /* Item cancelado não será exportado. Mas os outros da própria carga, vão. */\r\n\t                            AND I.Quant > 0\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    /* Item com quantidade zero no pedido, não será exportado. Mas os outros da própria carga, vão. */\r\n\t                            AND Itc.SitConf IN ('1','2')\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    /* Item com situação de conferência: aguardando conferência ou parcialmente conferido será exportado. Demais itens da carga não serão exportados. */\r\n\t                            AND Itc.SimplesRemessa = 0\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                    /* Itens de simples remessa não serão exportados. */\r\n\t                            AND NOT EXISTS (SELECT 1 FROM ItemFaturado IFat (NOLOCK) JOIN PediCliCad Ped (NOLOCK) ON Ped.NumPed = IFat.Pedido\r\n\t\t                            WHERE IFAT.NumeroLista = Cg.NumeroLista \r\n                                    AND (NOT (Ped.SitConf = 1 OR Ped.SitConf = 2 OR Ped.SitConf = 9) OR NOT (Ped.Sitven = '1' OR Ped.Sitven = '2' OR Ped.Sitven = 'E') OR NOT (Ped.SitManut = '')))\t\t\t        /* NenhumPedido da carga pode estar fora das situações: | Situação de conferência\t: aguardando conferência, parcialmente conferido ou em processo de separação  */\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                                /*\t\t\t\t\t\t\t\t\t\t\t\t\t\t| Situação de venda\t\t\t: aguardando faturamento, faturado ou orçamento de venda aguardando transferência  */\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                                /*\t\t\t\t\t\t\t\t\t\t\t\t\t\t| Situação de manutenção\t: fora de manutenção (vazio) */\r\n\t                            AND NOT EXISTS (SELECT 1 FROM ItemFaturado IFAT (NOLOCK) WHERE ISNULL(IFAT.SitManut, '') <> '' AND IFAT.NumeroLista = Cg.NumeroLista)\t\t\t\t\t\t\t\t\t            /* Nenhum item da carga pode estar em manutenção. */\r\n\t                            AND NOT EXISTS (SELECT 1 FROM ItemFaturado IFat (NOLOCK) JOIN ConfereSemLote C (NOLOCK) ON C.NumPed = IFat.Pedido WHERE IFat.NumeroLista = Cg.NumeroLista and C.Situacao = 'C')\t    /* Nenhum item da carga pode estar aguardando retorno do coletor. */\r\n\t                            AND NOT EXISTS (SELECT 1 FROM ItemFaturado IFat (NOLOCK) WHERE IFat.NumeroLista = Cg.NumeroLista AND ISNULL(IFat.NumPedTransferencia, 7) > 7                                        /* Se algum item da carga tem NumPedTransferencia, mas a nota de saída e/ou entrada desta transferência ainda não foi emitida, nenhum item da carga será exportado. */\r\n\t\t\t\t\t                            AND NOT EXISTS (SELECT 1 FROM NfSaidaCad Nfs (NOLOCK) JOIN NfEntraCad Nfe (NOLOCK) ON Nfs.NumOrd = Nfe.NumOrd WHERE Nfs.NumPed = IFat.NumPedTransferencia \r\n                                                AND ISNULL(IFat.NumPedTransferencia, 7) > 7))\t\t\r\n\t                            AND NOT EXISTS (SELECT 1 FROM NfSaidaCad Nfs (NOLOCK) JOIN NfEntraCad Nfe (NOLOCK) ON Nfe.NumOrd = Nfs.NumOrd JOIN ItnfEntCad ItNfe (NOLOCK) ON ItNfe.NumOrd = Nfe.NumOrd\r\n\t\t\t\t\t                            WHERE Nfs.NumPed in (SELECT IFat.NumPedTransferencia FROM ItemFaturado IFat (NOLOCK) WHERE IFat.NumeroLista = Cg.NumeroLista AND ISNULL(IFat.NumPedTransferencia, 7) > 7)\r\n                                                    AND (Nfe.Atualiz = 0 OR ItNfe.AtuaItem = 0))                                                                                                                    /* Se algum item da carga tem NumPedTransferencia, mas a nota de entrada da transferência ainda não foi confirmada e seu estoque atualizado, nenhum item da carga será exportado. */\r\n\t                            AND NOT EXISTS (SELECT 1 FROM NfSaidaCad Nf (NOLOCK) JOIN ItemFaturado IFat (NOLOCK) ON IFat.NumPedTransferencia = Nf.NumPed AND IFat.NumeroLista = Cg.NumeroLista\r\n\t                                            WHERE ISNULL(IFat.NumPedTransferencia, 7) > 7 AND NOT EXISTS (SELECT 1 FROM LogOperacaoEntradaSaida L (NOLOCK) WHERE L.NumOrd = Nf.NumOrd) OR\r\n\t                                            EXISTS (SELECT 1 FROM LogOperacaoEntradaSaida L (NOLOCK) WHERE L.NumOrd = Nf.Numord AND L.DataHora =\r\n\t\t                                            (SELECT MAX(L1.DataHora) FROM LogOperacaoEntradaSaida L1 (NOLOCK) WHERE L1.NumOrd = Nf.NumOrd) AND L.SitNota != 'C'))                                           /* Se algum item da carga tem NumPedTransferencia, mas a nota de entrada da transferência não está confirmada (LogOperacaoEntradaSaida.SitNota = 'C'), nenhum item desta carga será exportado. */ \r\n                                AND NOT EXISTS( SELECT 1 FROM CONTROLESIMPLESREMESSA CSR (NOLOCK) WHERE Cg.NUMORD = CSR.Numord AND Cg.ITEM = CSR.Item )                                                                      /* MANUT-239 Ignorar itens que tenham registro na CONTROLESIMPLESREMESSA */\r\n            ";
            if (oidIntegracao.HasValue)
            {
                // With an integration, loads already recorded in ControleIntegracao under
                // operation 38652 are excluded. For integration 40037 the record must also name
                // this line's order in ChavePrimariaRelacionada, while other integrations need an
                // empty related key.
                string str2 = sql + " \r\n                AND NOT EXISTS(SELECT 1 FROM ControleIntegracao CI (NOLOCK) WHERE CI.ChavePrimaria = CAST(Cg.NumeroLista AS VARCHAR(30))  AND CI.OidOperacao = 38652 ";
                int num = oidIntegracao.Value;

                if (num == 40037)
                    str2 += " AND CI.ChavePrimariaRelacionada = CAST(Cg.Pedido AS VARCHAR(30)) ";
                else
                    str2 += " AND CI.ChavePrimariaRelacionada = '' ";
                sql = str2 + ") ";
            }
            // The load assembly filter works on Cg.Reservado. In T-SQL, adding 1 to a datetime
            // adds one day, and the parameters are bound as dates, so a final date D keeps rows up
            // to, but not including, midnight of D+1.
            if (DateValidator.ValidarDataInicialDataFinal(dataInicialMontagemCarga, dataFinalMontagemCarga, "Data inicial da montagem de Carga não pode ser maior que a data final."))
            {
                if (dataInicialMontagemCarga.HasValue)
                {
                    sql += "\n   AND Cg.Reservado >= :dataInicialMontagemCarga ";
                }
                if (dataFinalMontagemCarga.HasValue)
                {
                    sql += "\n   AND Cg.Reservado < :dataFinalMontagemCarga + 1 ";
                }
                sql += "\n";
            }
            // The order date filter on P.DtPedido uses the same inclusive end-of-day rule as the
            // load assembly dates.
            if (DateValidator.ValidarDataInicialDataFinal(dataInicial, dataFinal, "Data inicial não pode ser maior que a data final."))
            {
                if (dataInicial.HasValue)
                {
                    sql += "\n   AND P.DtPedido >= :dataInicial ";
                }
                if (dataFinal.HasValue)
                {
                    sql += "\n   AND P.DtPedido < :dataFinal + 1 ";
                }
                sql += "\n";
            }
            // The second branch adds loads already recorded in ControleIntegracao with the status
            // shown. These are marked VeioDaControleIntegracao = 1, so their items are later read
            // with the second SQL variant. The first branch is grouped by load before the union.
            if (oidIntegracao.HasValue)
            {
                sql += "\r\n                GROUP BY Cg.NumeroLista \r\n\r\n                UNION ALL\r\n\r\n                SELECT Cg.Numerolista, 1 as VeioDaControleIntegracao\r\n                FROM ItemFaturado Cg (NOLOCK)\r\n\t                JOIN ItemCliCad I (NOLOCK)\t        ON I.NumPed\t\t= Cg.Pedido AND I.Item = Cg.Item ";
                if (oidIntegracao.HasValue)
                {
                    // The second branch takes only ControleIntegracao records with operation 38652
                    // and status 38618. Records are matched to the load, and for integration 40037
                    // also to the line's order, the same way the first branch's exclusion matches
                    // them.
                    sql += "\r\n                    JOIN (select id, ChavePrimaria, ChavePrimariaRelacionada from ControleIntegracao x (NOLOCK) where x.OIDOPERACAO = 38652 AND x.OIDStatus = 38618 ) C on  C.ChavePrimaria = CAST(Cg.NumeroLista AS VARCHAR(30)) ";

                    if (oidIntegracao.Value == 40037)
                        sql += " AND C.ChavePrimariaRelacionada = CAST(Cg.Pedido AS VARCHAR(30)) ";
                    else
                        sql += " AND C.ChavePrimariaRelacionada = '' ";
                }
                // The second branch also needs the pickup-branch join, and it drops any load that
                // has an item in maintenance. Its other conditions from the first branch, such as
                // conference situation and dates, do not apply to it.
                sql = sql + "\n " + $"\r\n                    {this.ObterJoinFilialRetiradaIntegracao()}\r\n                WHERE NOT EXISTS (SELECT 1 FROM ItemFaturado IFat (NOLOCK) WHERE Cg.NumeroLista = IFat.NumeroLista AND ISNULL(IFat.SitManut,'') <> '')";
            }
            // This GROUP BY applies to the last SELECT (the first one of a union is grouped above).
            // RowsCount is the full count of loads, repeated on every returned row.
            sql = sql + "\r\n                GROUP BY Cg.NumeroLista " + ") tmp )\r\n\r\n            SELECT(SELECT COUNT(1) FROM Paginacao) RowsCount,* FROM Paginacao\r\n            WHERE RowNumber BETWEEN ((:tamanhoPagina * :numeroPagina)-:tamanhoPagina+1) AND (:tamanhoPagina * :numeroPagina)\r\n            ORDER BY RowNumber";
            // Dates are bound through .Date, so any time of day in the arguments is ignored. Each
            // date parameter is bound when it has a value.
            ISQLQuery sqlQuery = this.Session.CreateSQLQuery(sql);
            if (dataInicial.HasValue)
                sqlQuery.SetDateTime("dataInicial", dataInicial.Value.Date);
            if (dataFinal.HasValue)
                sqlQuery.SetDateTime("dataFinal", dataFinal.Value.Date);
            if (dataInicialMontagemCarga.HasValue)
                sqlQuery.SetDateTime("dataInicialMontagemCarga", dataInicialMontagemCarga.Value.Date);
            if (dataFinalMontagemCarga.HasValue)
                sqlQuery.SetDateTime("dataFinalMontagemCarga", dataFinalMontagemCarga.Value.Date);
            return (IQuery)sqlQuery;
        }

        /// <summary>
        /// Returns the items of one load for integration. veioDaControleIntegracao 0 selects the
        /// strict query, used for loads from the first union branch. Any other value selects the
        /// relaxed query with the {0} slot. Each item is then completed with its order, lots,
        /// pickup branch and carrier.
        /// </summary>
        public IList<ItemCargaIntegracaoContract> ObterItensCarga(
        int numeroCarga,
        int veioDaControleIntegracao,
        int? oidIntegracao = null)
        {
            IList<ItemCargaIntegracaoContract> integracaoContractList = (IList<ItemCargaIntegracaoContract>)null;
            string sql = string.Empty;
            // The strict query requires lines that are not billed, not cancelled and have
            // conference situation '1' or '2'. The relaxed query drops those conditions and has no
            // ReferenciaProduto column, so that property stays unset for those items. Both strings
            // pass through string.Format, so a literal brace added to either must be doubled.
            if (veioDaControleIntegracao == 0)
                sql = "SELECT \r\n\t                        I.NumPed as NumeroPedido, I.Item as CodigoItem, I.Codpro as CodigoProduto, CAST(I.Preco as float) as Preco, CAST(I.Quant as float) as Quantidade, Pr.PesoUnit as Peso, \r\n\t                        IFat.NumeroLista as NumeroCarga, (CASE WHEN I.TipoEntr = 'F' THEN 'Futura' ELSE CASE WHEN I.TipoEntr = 'E' THEN 'Expedicao' ELSE 'Caixa' END END) AS TipoEntrega, \r\n                            (CASE WHEN Ic.Encomenda = 1 THEN 'Sim' ELSE 'Não' END) as Encomenda, RTRIM(Pr.CodInterno) as ReferenciaProduto, IFat.DestinoRoteirizador AS DestinoRoteirizador\r\n                        FROM \r\n\t                        ItemCliCad I (NOLOCK)\r\n\t                        LEFT JOIN ItemCliComplemento Ic (NOLOCK) ON Ic.rItem = I.Item\r\n\t                        JOIN ItemFaturado IFat (NOLOCK) ON IFat.Item = I.Item\r\n\t                        JOIN ProdutoCad Pr (NOLOCK) ON Pr.CodPro = I.CodPro\r\n                           ---- JOIN COMPLEMENTOPRODUTO ComplProd (NOLOCK) ON ComplProd.codpro = Pr.codpro and isnull(ComplProd.TIPOCOMPONENTE, '' ) <> 'C'   /* Ficha 394897 - MANUT-423 - nao pode ir os corantes das tintas */\r\n                        WHERE\r\n\t                        IFat.NumeroLista > 0\r\n\t                        AND IFat.Faturado IS NULL\r\n\t                        AND IFat.Cancelado IS NULL\r\n\t                        AND I.Quant > 0\r\n\t                        AND Ic.SitConf IN ('1','2')\r\n\t                        AND Ic.SimplesRemessa = 0\r\n\t                        AND IFat.NumeroLista = :numeroCarga\r\n                        ORDER BY\r\n\t                        IFat.Item";
            else
                sql = "SELECT \r\n\t                        I.NumPed as NumeroPedido, I.Item as CodigoItem, I.Codpro as CodigoProduto, CAST(I.Preco as float) as Preco, CAST(I.Quant as float) as Quantidade, Pr.PesoUnit as Peso, \r\n\t                        IFat.NumeroLista as NumeroCarga, (CASE WHEN I.TipoEntr = 'F' THEN 'Futura' ELSE CASE WHEN I.TipoEntr = 'E' THEN 'Expedicao' ELSE 'Caixa' END END) AS TipoEntrega,\r\n                            (CASE WHEN Ic.Encomenda = 1 THEN 'Sim' ELSE 'Não' END) as Encomenda, IFat.DestinoRoteirizador AS DestinoRoteirizador\r\n                        FROM \r\n\t                        ItemCliCad I (NOLOCK) \r\n\t                        LEFT JOIN ItemCliComplemento Ic (NOLOCK) ON Ic.rItem = I.Item\r\n\t                        JOIN ItemFaturado IFat (NOLOCK) ON IFat.Item = I.Item\r\n\t                        JOIN ProdutoCad Pr (NOLOCK) ON Pr.CodPro = I.CodPro\r\n                            ----- JOIN COMPLEMENTOPRODUTO ComplProd (NOLOCK) ON ComplProd.codpro = Pr.codpro and isnull(ComplProd.TIPOCOMPONENTE, '' ) <> 'C'   /* Ficha 394897 - MANUT-423 - nao pode ir os corantes das tintas */\r\n                        WHERE\r\n\t                        I.Quant > 0\r\n\t                        AND Ic.SimplesRemessa = 0\r\n\t                        AND IFat.NumeroLista = :numeroCarga\r\n                            {0}\r\n                        ORDER BY\r\n\t                        IFat.Item";
            string str = string.Empty;
            // For integration 40037 on loads from ControleIntegracao, items are limited to the
            // orders stored as ChavePrimariaRelacionada of that load's records. In every other
            // case the slot is filled with an empty string.
            if (veioDaControleIntegracao == 1 && oidIntegracao.HasValue && oidIntegracao.Value == 40037)
                str = "\n AND IFat.Pedido in (SELECT C.ChavePrimariaRelacionada FROM ControleIntegracao C (NOLOCK) WHERE (ISNUMERIC(C.ChavePrimaria) = 1) AND C.OidOperacao = 38652 AND C.OidStatus = 38618 AND C.CHAVEPRIMARIA = :numeroCarga) ";
            string sqlPronto = string.Format(sql, (object)str);

            // The finished SQL text is logged on every call, before the query runs.
            LogHelper.Performance<PedidoRepository>("Ficha 402122 ==>ObterItensCarga - sql =" + sqlPronto, true);

            IQuery sqlQueryItens = this.Session.CreateSQLQuery(sqlPronto);
            sqlQueryItens.SetInt64("numeroCarga", (long)numeroCarga);
            sqlQueryItens.SetResultTransformer(Transformers.AliasToBean(typeof(ItemCargaIntegracaoContract)));
            integracaoContractList = sqlQueryItens.List<ItemCargaIntegracaoContract>();
            // Each item triggers six more queries. ObterPedidoItemCarga runs one, plus one for
            // each of its two addresses, and the lots, pickup branch and carrier lookups run one
            // each. A load of 10 items therefore costs 60 queries after the list itself.
            foreach (ItemCargaIntegracaoContract integracaoContract in (IEnumerable<ItemCargaIntegracaoContract>)integracaoContractList)
            {
                integracaoContract.Pedido = this.ObterPedidoItemCarga(integracaoContract.NumeroPedido);
                integracaoContract.Lotes = this.ObterLotesItem(integracaoContract.CodigoItem);
                integracaoContract.FilialRetirada = this.ObterFilialRetiradaItemPedido(integracaoContract.CodigoItem);
                integracaoContract.Transportadora = this.ObterTransportadoraItemPedido(integracaoContract.CodigoItem, integracaoContract.NumeroCarga);
            }
            LogHelper.Performance<PedidoRepository>("Ficha 402122 ==>ObterCargasAguardandoConferencia - FIM itens =" + JsonConvert.SerializeObject((object)integracaoContractList), true);
            return integracaoContractList;
        }

        /// <summary>
        /// Loads the order header for an integration item, then its commercial and delivery
        /// addresses. Both address queries are run with the Numero returned by the header query.
        /// </summary>
        private PedidoItemCargaIntegracaoContract ObterPedidoItemCarga(int numeroPedido)
        {
            PedidoItemCargaIntegracaoContract integracaoContract = (PedidoItemCargaIntegracaoContract)null;
            // The Pessoa row is the client when CodClie is above 7. Otherwise it is the person of
            // the destination branch, found through FIL when Destino is filled. The state and
            // SUFRAMA registrations come from Aditivo rows with the listed definition codes and
            // default to empty strings when absent.
            string sql = "SELECT \r\n\t                        F.Oid as OidFilial, P.NumPed as Numero, rtrim(P.Tpo) as TipoOperacao, P.DtPedido as DataCriacao, CAST(P.ValPed as float) as Valor,\t\r\n                            P.Tpo AS CodigoTpo, TPO.Nome AS NomeTpo, P.DepOrigem AS DepositoOrigem, D1.Nome AS NomeDepositoOrigem, -- PA 407828\r\n\t                        P.Destino AS DepositoDestino, D2.Nome AS NomeDepositoDestino, -- PA 407828\r\n                            ISNULL(PE.Identificador, '') as CpfCnpj, \r\n\t                        ISNULL(PE.Nome, '') as Nome, ISNULL(PE.RazaoSocial, '') as RazaoSocial, rtrim(ISNULL(P.TeleCli,'')) as Telefone, P.CodRote as CodigoRoteiro, \r\n                            ISNULL(A2.sValor,'') as InscricaoEstadual, ISNULL(A3.sValor,'') as InscricaoSuframa, rtrim(P.Contato) as Contato, p.codClie as OidCliente\r\n                        FROM \r\n\t                        PediCliCad P (NOLOCK) \r\n\t                        JOIN FilialCad F (NOLOCK) ON F.Filial = P.Filial\r\n                            JOIN Tpo_r TPO (NOLOCK) ON TPO.Hierarquianumero = P.Tpo\r\n\t                        LEFT JOIN FILIALCAD FIL (NOLOCK) ON P.DESTINO <> '' AND FIL.FILIAL = P.DESTINO\r\n\t                        LEFT JOIN Pessoa_R PE (NOLOCK) ON (P.Codclie > 7 AND Pe.Oid = P.Codclie) OR (FIL.OID > 7 AND Pe.Oid = FIL.OID)\r\n                            LEFT JOIN Aditivo A2 (NOLOCK) ON A2.RItem = PE.Oid AND A2.RDefinicao in (3009, 28252)\r\n\t                        LEFT JOIN Aditivo A3 (NOLOCK) ON A3.Ritem = PE.Oid AND A3.Rdefinicao = 18028\r\n                            LEFT JOIN DepFechCad D1 (NOLOCK) ON D1.Deposito = P.DepOrigem\r\n\t                        LEFT JOIN DepFechCad D2 (NOLOCK) ON D2.Deposito = P.Destino\r\n                        WHERE\r\n\t                        P.NumPed = :numeroPedido ";
            IQuery query = this.Session.CreateSQLQuery(sql);
            query.SetInt64("numeroPedido", (long)numeroPedido);
            query.SetResultTransformer(Transformers.AliasToBean(typeof(PedidoItemCargaIntegracaoContract)));
            integracaoContract = query.UniqueResult<PedidoItemCargaIntegracaoContract>();
            integracaoContract.EnderecoComercial = this.ObterEnderecoComercialClientePedido(integracaoContract.Numero);
            integracaoContract.EnderecoEntrega = this.ObterEnderecoEntregaClientePedido(integracaoContract.Numero);
            return integracaoContract;
        }

        /// <summary>
        /// Tells whether an order already exists for a given external reference and origin OID.
        /// Both arguments are required.
        /// </summary>
        public bool VerificarOrcamentoJaImporta(int oidReferencia, string referencia)
        {
            // An OID of 0 or less, or a null or empty reference, is rejected with an exception
            // instead of returning false.
            if (oidReferencia <= 0 || string.IsNullOrEmpty(referencia))
                throw new DomainLayerException("VerificarOrcamentoImporta-Parâmetros não informados");
            bool retorno = false;
            // The reference is upper-cased and its trailing spaces removed before comparing. A
            // match needs a stored Referencia in exactly that form.
            referencia = referencia.ToUpper().TrimEnd();
            int numeroPedido = this.Session.QueryOver<Pedido>()
                                        .Where(x => x.OidReferencia == oidReferencia)
                                        .Where(x => x.Referencia == referencia)
                                        .Select(x => x.Numero)
                                        .SingleOrDefault<int>();
            // A found number above 0 other than 7 means the order exists. No match yields 0, which
            // returns false.
            retorno = numeroPedido > 0 && numeroPedido != 7;
            return retorno;
        }
        
        /// <summary>
        /// Verifica se o pedido é gerado pela Integração, proveniente de um E-Commerce
        /// </summary>
        public bool VerificarImportacaoECommerce(int oidReferencia)
        {
            string nomeTabelaIntegracao = "plataforma_ecommerce";
            // oidReferencia is an int, so the concatenated text holds only digits. The SELECT
            // yields 1 only when a row with that oid exists, and any other outcome returns false.
            int integracao = this.Session.CreateSQLQuery("select 1 from " + nomeTabelaIntegracao + " p (NOLOCK) where p.oid = " + oidReferencia.ToString())
                .UniqueResult<int>();
            return integracao == 1;
        }

        /// <summary>
        /// Returns the ReservaLote rows for one order item, with their quantity cast to float. The
        /// list is empty when the item has no lot reservations.
        /// </summary>
        private IList<LoteItemIntegracaoContract> ObterLotesItem(int codigoItem)
        {
            IList<LoteItemIntegracaoContract> integracaoContractList = (IList<LoteItemIntegracaoContract>)null;
            string sql = "SELECT \r\n\t                        Id as Codigo, CAST(Quant as float) as Quantidade, LoteInterno \r\n                        FROM \r\n\t                        ReservaLote (NOLOCK) \r\n                        WHERE\r\n\t                        rItem = :codigoItem";
            IQuery query = this.Session.CreateSQLQuery(sql);
            query.SetInt64("codigoItem", (long)codigoItem);
            query.SetResultTransformer(Transformers.AliasToBean(typeof(LoteItemIntegracaoContract)));
            integracaoContractList = query.List<LoteItemIntegracaoContract>();
            return integracaoContractList;
        }

        /// <summary>
        /// Finds the carrier of the load that holds the given item by joining the load header to
        /// the carrier table. The method returns a single result, so one matching row is expected.
        /// </summary>
        private TransportadoraPedidoVendaIntegracaoContract ObterTransportadoraItemPedido(
        int codigoItem,
        int numeroCarga)
        {
            TransportadoraPedidoVendaIntegracaoContract integracaoContract = (TransportadoraPedidoVendaIntegracaoContract)null;
            string sql = "SELECT\r\n                            T.Nome, T.CgcCpf as CpfCnpj\r\n                        FROM\r\n                            ItemFaturado F (NOLOCK) \r\n                            JOIN Carga C (NOLOCK) ON C.NumeroLista = F.NumeroLista\r\n                            JOIN TabTranFat T (NOLOCK) ON T.CodTran = C.CodTran\r\n                        WHERE\r\n                            F.Item = :codigoItem\r\n                            AND C.NumeroLista = :numeroCarga";
            IQuery query = this.Session.CreateSQLQuery(sql);
            query.SetInt64("codigoItem", (long)codigoItem);
            query.SetInt64("numeroCarga", (long)numeroCarga);
            query.SetResultTransformer(Transformers.AliasToBean(typeof(TransportadoraPedidoVendaIntegracaoContract)));
            integracaoContract = query.UniqueResult<TransportadoraPedidoVendaIntegracaoContract>();
            return integracaoContract;
        }

        /// <summary>
        /// Resolves an item's pickup branch. By default it is FilialRetirada when filled, otherwise
        /// the item's Filial. When PERMITE_VENDA_RETIRADA_LOCAL_TRANSFERENCIA is "S", the transfer
        /// branch is also considered. Example: Filial '01', FilialRetirada '02',
        /// FilialTransferencia '03' gives '02' by default and '03' with the parameter set.
        /// </summary>
        private FilialIntegracaoContract ObterFilialRetiradaItemPedido(int codigoItem)
        {
            FilialIntegracaoContract integracaoContract = (FilialIntegracaoContract)null;
            string sql = "\r\n                CASE WHEN I.FilialRetirada <> '' \r\n                    THEN I.Filialretirada\r\n                    ELSE I.Filial \r\n                END\r\n                ";
            // The parameter is read on every call, so a change takes effect on the next item
            // resolved. No restart is needed.
            if (Spring.Data.DomainBase<GalraRo.Entidades.Comum.Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("PERMITE_VENDA_RETIRADA_LOCAL_TRANSFERENCIA") == "S")
                sql = "\r\n                CASE WHEN I.FilialRetirada <> '' AND I.Filial <>  I.FilialRetirada AND I.FilialTransferencia = ''\r\n\t\t\t\t    THEN I.Filialretirada \r\n\t\t\t\t    ELSE\r\n                        CASE WHEN I.FilialTransferencia <> '' AND I.FilialTransferencia <> I.Filial\r\n\t\t\t\t\t        THEN I.FilialTransferencia\r\n\t\t\t\t\t        ELSE I.Filial\r\n\t\t\t\t        END \r\n\t\t\t\t END\r\n                ";
            // The CASE expression becomes the join condition to Filialcad, so an item whose
            // resolved code has no branch row returns nothing.
            string sql1 = "SELECT F.Filial as Codigo, F.Oid\r\n                FROM\r\n\t                Filialcad F (NOLOCK) \r\n                    JOIN ItemCliCad I (NOLOCK) ON F.Filial = " + sql + "\r\n                WHERE I.Item = :codigoItem";
            IQuery query = this.Session.CreateSQLQuery(sql1);
            query.SetInt64("codigoItem", (long)codigoItem);
            query.SetResultTransformer(Transformers.AliasToBean(typeof(FilialIntegracaoContract)));
            integracaoContract = query.UniqueResult<FilialIntegracaoContract>();
            return integracaoContract;
        }

        /// <summary>
        /// Returns the order's delivery address with text fields trimmed. The value
        /// '(Indeterminado)' in any field is turned into an empty string.
        /// </summary>
        private EnderecoClientePedidoIntegracaoContract ObterEnderecoEntregaClientePedido(
        int numeroPedido)
        {
            EnderecoClientePedidoIntegracaoContract integracaoContract = (EnderecoClientePedidoIntegracaoContract)null;
            // When CodEndent is 7 or less, the address text stored on the order row itself is
            // used. Otherwise the fields come from the Endereco_R row. Both cases still need an
            // Endereco_R row with Oid equal to CodEndent, because that join is inner.
            string sql = "SELECT TOP 1 \r\n                (CASE WHEN P.CodEndent <= 7 THEN  p.cidadcli WHEN CI.Nome = '(Indeterminado)' THEN '' ELSE rtrim(CI.Nome) END) as NomeCidade, \r\n\t            (CASE WHEN P.CodEndent <= 7 THEN  p.bairrcli  WHEN E.Bairro = '(Indeterminado)' THEN '' ELSE rtrim(E.Bairro) END) as Bairro,\r\n\t            (CASE WHEN P.CodEndent <= 7 THEN  p.cepcli  WHEN E.Cep = '(Indeterminado)' THEN '' ELSE rtrim(E.Cep) END) as Cep, \r\n\t            (CASE WHEN P.CodEndent <= 7 THEN  p.endercli  WHEN E.Rua = '(Indeterminado)' THEN '' ELSE rtrim(E.Rua) END) as Rua, \r\n\t            (CASE WHEN P.CodEndent <= 7 THEN  p.NumClie  WHEN E.Numero = '(Indeterminado)' THEN '' ELSE rtrim(E.Numero) END) as Numero,\r\n                (CASE WHEN P.CodEndent <= 7 THEN  p.COMPLCLI  WHEN E.Complemento = '(Indeterminado)' THEN '' ELSE rtrim(E.Complemento) END) as Complemento\r\n            FROM\r\n\t            PedicliCad P (NOLOCK) \r\n\t            JOIN Endereco_R E (NOLOCK) ON E.Oid = P.CodEndent\r\n\t            JOIN Cidade_R Ci (NOLOCK) ON CI.Oid = E.rCidade\r\n            WHERE P.NumPed = :numeroPedido";
            IQuery query = this.Session.CreateSQLQuery(sql);
            query.SetInt64("numeroPedido", (long)numeroPedido);
            query.SetResultTransformer(Transformers.AliasToBean(typeof(EnderecoClientePedidoIntegracaoContract)));
            integracaoContract = query.UniqueResult<EnderecoClientePedidoIntegracaoContract>();
            return integracaoContract;
        }

        /// <summary>
        /// Returns a commercial address of the order's client, or of the destination branch when
        /// FIL.OID matches. Only addresses classified under category 1068 qualify, and
        /// '(Indeterminado)' values become empty strings.
        /// </summary>
        private EnderecoClientePedidoIntegracaoContract ObterEnderecoComercialClientePedido(
        int numeroPedido)
        {
            EnderecoClientePedidoIntegracaoContract integracaoContract = (EnderecoClientePedidoIntegracaoContract)null;

            // With several qualifying addresses, TOP 1 without ORDER BY returns one of them,
            // without a fixed choice.
            string sql = "SELECT TOP 1 \r\n                                (CASE WHEN CI.Nome = '(Indeterminado)' THEN '' ELSE rtrim(CI.Nome) END) as NomeCidade, \r\n\t                            (CASE WHEN E.Bairro = '(Indeterminado)' THEN '' ELSE rtrim(E.Bairro) END) as Bairro, \r\n\t                            (CASE WHEN E.Cep = '(Indeterminado)' THEN '' ELSE rtrim(E.Cep) END) as Cep, \r\n\t                            (CASE WHEN E.Rua = '(Indeterminado)' THEN '' ELSE rtrim(E.Rua) END) as Rua, \r\n\t                            (CASE WHEN E.Numero = '(Indeterminado)' THEN '' ELSE rtrim(E.Numero) END) as Numero,\r\n                                (CASE WHEN E.Complemento = '(Indeterminado)' THEN '' ELSE rtrim(E.Complemento) END) as Complemento\r\n                            FROM \r\n                                PediCliCad Pe (NOLOCK) \r\n                                LEFT JOIN FILIALCAD FIL (NOLOCK) ON FIL.FILIAL = Pe.DESTINO\r\n                                LEFT JOIN Pessoa_R PF (NOLOCK) ON PF.Oid = FIL.OID AND FIL.OID > 7\r\n                                JOIN Endereco_R E (NOLOCK) ON Pe.CodClie = E.rItem OR FIL.OID = E.rItem\r\n\t                            JOIN Cidade_R Ci (NOLOCK) ON CI.Oid = E.rCidade\r\n\t                            JOIN Pessoa_R P (NOLOCK) ON P.Oid = E.RItem\r\n\t                            JOIN Classificacao C (NOLOCK) ON C.RItem = E.Oid AND C.RCATEGORIA = 1068\r\n                            WHERE Pe.NumPed = :numeroPedido";
            IQuery query = this.Session.CreateSQLQuery(sql);
            query.SetInt64("numeroPedido", (long)numeroPedido);
            query.SetResultTransformer(Transformers.AliasToBean(typeof(EnderecoClientePedidoIntegracaoContract)));
            integracaoContract = query.UniqueResult<EnderecoClientePedidoIntegracaoContract>();
            return integracaoContract;
        }

        /// <summary>
        /// Returns a JOIN fragment that adds the branch F resolved from item I, using the same
        /// rules as ObterFilialRetiradaItemPedido. It keeps only branches that have a non-empty
        /// Aditivo whose DadoAdicional has type 38588.
        /// </summary>
        private string ObterJoinFilialRetiradaIntegracao()
        {
            string sql = "\r\n                    JOIN FilialCad\tF\t    (NOLOCK) ON F.Filial = CASE WHEN I.FilialRetirada <> ''\r\n\t\t\t\t                    THEN I.Filialretirada\r\n\t\t\t\t                    ELSE I.Filial \r\n\t\t\t                    END\r\n                    JOIN Aditivo A1\t\t\t (NOLOCK) ON A1.RItem = F.Oid AND ISNULL(A1.SValor,'') != ''\r\n                    JOIN DadoAdicional D1\t (NOLOCK) ON D1.Oid = A1.RDefinicao AND D1.Rtipo = 38588\r\n                ";
            if (Spring.Data.DomainBase<GalraRo.Entidades.Comum.Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("PERMITE_VENDA_RETIRADA_LOCAL_TRANSFERENCIA") == "S")
                sql = "\r\n                JOIN FilialCad\tF (NOLOCK)  ON F.Filial\t\t= CASE WHEN I.FilialRetirada <> '' AND I.Filial <>  I.FilialRetirada AND I.FilialTransferencia = ''\r\n            \t\t                THEN I.Filialretirada \r\n            \t\t                ELSE CASE WHEN I.FilialTransferencia <> '' AND I.FilialTransferencia <> I.Filial\r\n            \t\t\t                THEN I.FilialTransferencia\r\n            \t\t\t                ELSE I.Filial\r\n            \t\t                END\r\n            \t                END\r\n                 JOIN Aditivo A1 (NOLOCK)\t    ON A1.RItem = F.Oid AND ISNULL(A1.SValor,'') != ''\r\n                 JOIN DadoAdicional D1 (NOLOCK)\tON D1.Oid = A1.RDefinicao AND D1.Rtipo = 38588 \r\n                ";
            return sql;
        }

        /// <summary>
        /// Lists the codes of branches allowed to show stock quantities in the order grid. The list
        /// is sorted ascending and loaded read-only.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public IList<string> ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento()
        {
            FilialOrcamento filialAlias = (FilialOrcamento)null;
            IQueryOver<FilialOrcamento, FilialOrcamento> filterOver = this.Session.QueryOver<FilialOrcamento>((Expression<Func<FilialOrcamento>>)(() => filialAlias));
            // With EXIBIR_QUANT_ESTOQUE_FILIAIS equal to "S", compared after upper-casing and
            // trimming, every branch is shown unless it is opted out. A null parameter value
            // counts as not "S".
            bool flag = Spring.Data.DomainBase<GalraRo.Entidades.Comum.Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametroIndividual("EXIBIR_QUANT_ESTOQUE_FILIAIS", 1)?.ToUpper().Trim() == "S";
            IList<string> list;
            if (flag)
            {
                // Opt-out mode drops branches whose Aditivo for definition 33258 holds "N",
                // matched case-insensitively and exactly. Branches without that Aditivo stay in
                // the list.
                filterOver.WithSubquery.WhereNotExists(QueryOver.Of<GalraRo.Entidades.Comum.Aditivo>().Where(aditivo => aditivo.OidItem == filialAlias.Oid && aditivo.DadoAdicional.Codigo == 33258 && aditivo.ValorTexto.IsInsensitiveLike("N", MatchMode.Exact)).Select(aditivo => 1));
            }
            else
            {
                // Opt-in mode keeps only branches whose Aditivo for definition 33258 holds "S". A
                // branch without that Aditivo is left out.
                filterOver.WithSubquery.WhereExists(QueryOver.Of<GalraRo.Entidades.Comum.Aditivo>().Where(aditivo => aditivo.OidItem == filialAlias.Oid && aditivo.DadoAdicional.Codigo == 33258 && aditivo.ValorTexto.IsInsensitiveLike("S", MatchMode.Exact)).Select(aditivo => 1));
            }
            list = filterOver.Select((Expression<Func<FilialOrcamento, object>>)(f => f.Codigo)).OrderBy((Expression<Func<FilialOrcamento, object>>)(f => f.Codigo)).Asc.ReadOnly().List<string>();
            return list;
        }
        /// <summary>
        /// Loads the order by number like Obter, but not read-only. The returned entity is tracked
        /// by the session, and changes to it are flushed.
        /// </summary>
        public Pedido BuscarImpressao(int numeroOrcamento)
        {
            Pedido pedidoAlias = null;
          Pedido retorno = this.Session.QueryOver < Pedido >( (Expression < Func <Pedido>>)(() => pedidoAlias)).Where(p => p.Numero == numeroOrcamento)
            .Take(1).SingleOrDefault();
        return retorno;
        }

        /// <summary>
        /// Matches Referencia exactly, without the upper-casing and trimming used by
        /// VerificarOrcamentoJaImporta. When several orders share the reference, one of them is
        /// returned and null when none does.
        /// </summary>
        public Pedido ObterPorReferencia(string referencia)
        {
            Pedido pedidoAlias = null;

            return Session.QueryOver<Pedido>((Expression<Func<Pedido>>)(() => pedidoAlias))
            .Where(() => pedidoAlias.Referencia == referencia)
            .Take(1).SingleOrDefault();
        }
        
        /// <summary>
        /// Sums the quantity of a product on order items linked to a note order, either as
        /// NumOrdRet or as NumOrdTransf. Only orders in the two states checked by the SQL are
        /// counted. The elapsed time is logged.
        /// </summary>
        public double ObterQuantidadeReservadaPedidoTransferenciaWms(int numeroOrdemNota, string codigoProduto, string codigoFilial)
        {
            // Counted orders either have a blank Destino and no ItemFaturado row with
            // NumPedTransferencia above 7, or have Destino equal to codigoFilial and a load number
            // above 0 in PediCliComplemento. Items are taken from the UNION of the two links; the
            // item key is in the select list, so one item is counted once even when it matches
            // both links.
            Stopwatch stopwatch = Stopwatch.StartNew();

            //QUANT Precisa ter decimal
            double quantidadeBaixadaNaWMS = (double)this.Session.CreateSQLQuery(@"SELECT SUM(IT1.Quant) 
            FROM PediCliCad P (NOLOCK)
	            join (
		            select i1.item, I1.numped, I1.quant
		            from ItemCliCad I1 (NOLOCK)
		            where I1.CodPro = :codigoProduto AND I1.NumOrdRet = :numeroOrdemNota
			            union
		            select i2.item, I2.numped, I2.quant 
		            from ItemCliCad I2 (NOLOCK)
		            where I2.CodPro = :codigoProduto AND I2.NumOrdTransf = :numeroOrdemNota ) it1 on P.NumPed = IT1.NumPed
	            JOIN PediCliComplemento PC (NOLOCK) ON P.NumPed = PC.NumPed
            WHERE P.numped > 0
            AND ((P.Destino = '  ' AND (SELECT COUNT(1) FROM ItemFaturado (NOLOCK) WHERE Pedido = P.NumPed AND ISNULL(NumPedTransferencia, 0) > 7 ) = 0) 
                OR (P.Destino = :codigoFilial AND ISNULL(PC.NumeroLista, 0) > 0))")
            .SetInt32("numeroOrdemNota", numeroOrdemNota)
            .SetString("codigoFilial", codigoFilial)
            .SetString("codigoProduto", codigoProduto)
            .UniqueResult<decimal>();

            // The duration in seconds is logged together with the note order number. The
            // measurement covers only the query.
            LogHelper.Performance<PedidoRepository>($"MANUT-559 ==> Metodo ObterQuantidadeReservadaPedidoTransferenciaWms numeroOrdemNota={numeroOrdemNota} - tempo={stopwatch.Elapsed.TotalSeconds}", true);

            return quantidadeBaixadaNaWMS;
        }

        /// <summary>
        /// Returns true only when the platform row exists and belongs under the given category
        /// parent. It must also integrate products and not be deactivated.
        /// </summary>
        public bool ValidarPlataformaECommerceIntegraProduto(int oidPlataformaECommerce)
        {
            const int CODIGO_CATEGORIA_MOVIMENTACAO = 38601;

            // The constant is interpolated as digits, while the platform OID is bound as a string
            // parameter. A result of 1 is the only outcome treated as true.
            bool retorno = this.Session.CreateSQLQuery($@"SELECT 1
                                FROM PLATAFORMA_ECOMMERCE P (NOLOCK)
	                                JOIN CATEGORIA_R C (NOLOCK) ON C.OID = P.OID
                                WHERE 
	                                C.RSUPER = {CODIGO_CATEGORIA_MOVIMENTACAO}
	                                AND P.INTEGRAPRODUTOS = 1 
	                                AND P.DESATIVADO = 0
                                    AND P.OID = :oidPlataformaECommerce")
                .SetString("oidPlataformaECommerce", oidPlataformaECommerce.ToString())
                .UniqueResult<int>() == 1;

            return retorno;
        }

        /// <summary>
        /// Lists e-commerce orders of one platform that are closed and billed but have no delivery
        /// confirmation yet. The billing note must be recorded as delivered on the fiscal side,
        /// with shipping and history type '3', and not cancelled. No item of the order may be left
        /// unbilled.
        /// </summary>
        public IList<PedidoECommerceFaturadoNaoEntregueContract> ObterPedidosECommerceFaturadoNaoEntregue(int oidPlataforma)
        {
            // oidPlataforma is an int, so the interpolation adds only digits. The GROUP BY reduces
            // the result to one row per order, even when several notes or history rows join to it.
            ISQLQuery sqlQuery = this.Session.CreateSQLQuery($@"SELECT  P.NUMPED as NumeroPedidoErp, P.NUMPEDECOMMERCE as NumeroPedidoIntegrador, P.STATUSECOMMERCE as StatusECommerce, F.OID as OidFilial
            FROM HISTENTCAD HI (NOLOCK)
	            JOIN NFSAIDACAD NF (NOLOCK) ON HI.NUMORD = NF.NUMORD 
	            JOIN PEDIDO_ECOMMERCE P (NOLOCK) ON  P.NUMPED = NF.NUMPED
	            JOIN NOTA_FISCAL_ECOMMERCE N (NOLOCK) ON  N.NUMPED = P.NUMPED  AND N.NUMORD = NF.NUMORD
	            JOIN EXPEDICCAD EX (NOLOCK) ON EX.NORDNOTA = HI.NUMORD 
	            JOIN FILIALCAD F (NOLOCK) ON F.FILIAL = NF.FILIAL
            WHERE HI.ID > 0 AND NF.NUMPED > 0 AND  NF.NUMPED <> 7 
	            AND P.OIDORIGEMNUMPEDECOMMERCE = {oidPlataforma} 
                AND P.DTENCERRAMENTO IS NOT NULL 
	            AND P.DTCONFIRMACAOENTREGA IS NULL 
	            AND N.STATUSENTREGA = 1
	            AND EX.TIPOHIST = '3'
	            AND HI.TIPOHIST = '3'
	            AND (SELECT COUNT(1) QUANTNAOFATURADO FROM ITEMCLICAD I (NOLOCK) WHERE ITEM > 0 AND I.NUMORDFAT = 0 AND NUMPED = P.NUMPED ) = 0
	            AND NF.DTCANCEL IS NULL
            GROUP BY P.NUMPED, P.NUMPEDECOMMERCE, P.STATUSECOMMERCE, F.OID
            ORDER BY P.NUMPED");
            // DeepTransformer fills PedidoECommerceFaturadoNaoEntregueContract from the column
            // aliases.
            sqlQuery.SetResultTransformer(new DeepTransformer(typeof(PedidoECommerceFaturadoNaoEntregueContract)));
            return sqlQuery.List<PedidoECommerceFaturadoNaoEntregueContract>();
        }
         
        /// <summary>
        /// Pages load lines flagged for the routing tool, one row per load and order. Each row is
        /// completed with its products and a delivery address chosen by operation type and delivery
        /// modality.
        /// </summary>
        public PageMessage<CargasAguardandoRoteirizacaoContract> ObterCargasAguardandoRoteirizacao(
        int numeroPagina,
        int tamanhoPagina,
        int? oidIntegracao,
        DateTime? dataInicial,
        DateTime? dataFinal)
        {
            // num is the 1-based index of the first record: page 3 with size 25 gives 51. The page
            // arguments are used as given.
            int num = tamanhoPagina * (numeroPagina - 1) + 1;
            string str1 = string.Empty;
            // With an integration, lines already in ControleRoteirizadorPedido with a status other
            // than the two listed are excluded. Date bounds apply to IFAT.Reservado, and the end
            // is inclusive because "+ 1" adds a day in T-SQL.
            if (oidIntegracao.HasValue)
                str1 += " AND NOT EXISTS (SELECT 1 FROM ControleRoteirizadorPedido c (NOLOCK) WHERE c.NumeroPedido = IFAT.Pedido AND c.IdItemPedido = IFAT.Item AND c.OidStatus <> 38618 AND c.OidStatus <> 39849) ";
            if (dataInicial.HasValue)
                str1 += " AND IFAT.Reservado >= :dataInicial";
            if (dataFinal.HasValue)
                str1 += " AND IFAT.Reservado < :dataFinal + 1";
            // CodigoFilialRetirada falls back to the order's branch when FILIALRETIRADA is blank.
            // The note-issuing branch is the order's branch for TPO starting with '9' or without
            // direct billing; otherwise it is the transfer branch, or the pickup branch when no
            // transfer is set. For TPO '9…' the customer name and document come from the
            // destination branch.
            string sql = "                \r\n                WITH paginacao AS (SELECT ROW_NUMBER() OVER ( ORDER by IFAT.NUMEROLISTA, IFAT.PEDIDO) as 'RowNumber', \r\n\t                IFAT.NUMEROLISTA CargaERP, IFAT.PEDIDO NumeroPedido, P.TPO Tpo, P.FILIAL CodigoFilialPedido, FCAD.NOME NomeFilialPedido, P.CODROTE CodigoRoteiro,\r\n\t                ROT.FILIALTRANSBORDO CodigoFilialTransbordo, ROT.DESCROT DescricaoRoteiro, P.CODVEND CodigoVendedor, VEN.Nome NomeVendedor, ITC.IDPONTORETIRADA IdPontoRetirada, P.CODENDENT OidEnderecoEntrega, P.DTPEDIDO DataPedido,\r\n\t                P.CODCLIE OidCliente, P.DESTINO CodigoFilialDestino, CA.NOMEINTERNO ModalidadeEntrega, IT.FILIALTRANSFERENCIA CodigoFilialTransferencia," + ("(CASE WHEN rtrim(ltrim(IT.FILIALRETIRADA)) = '' THEN P.FILIAL ELSE IT.FILIALRETIRADA END) CodigoFilialRetirada, \r\n\t                IT.FATURAMENTODIRETO FaturamentoDireto,\tFNF.FILIAL AS CodigoFilialEmissaoNF,\r\n\t                (CASE WHEN LEFT(P.TPO,1) = '9' THEN F.NOME ELSE C.NOME END) NomeCliente, \r\n\t                (CASE WHEN P.TPO LIKE '9%' THEN F.RAZAOSOCIAL ELSE C.RAZAOSOCIAL END) RazaoSocialCliente,\r\n\t                (CASE WHEN P.TPO LIKE '9%' THEN F.IDENTIFICADOR ELSE C.IDENTIFICADOR END) CpfCnpjCliente\r\n                FROM\r\n\t                ITEMFATURADO IFAT (NOLOCK)\r\n\t                JOIN ITEMCLICAD IT (NOLOCK) ON IFAT.ITEM = IT.ITEM\r\n\t                JOIN ITEMCLICOMPLEMENTO ITC (NOLOCK) ON ITC.RITEM = IT.ITEM\r\n\t                JOIN PEDICLICAD P (NOLOCK) ON P.NUMPED = IFAT.PEDIDO\r\n\t                LEFT JOIN TABROTECAD ROT (NOLOCK) ON ROT.CODROTE = P.CODROTE\r\n\t                LEFT JOIN CONTROLEROTEIRIZADORPEDIDO CR (NOLOCK) ON CR.NUMEROPEDIDO = IFAT.PEDIDO AND CR.IDITEMPEDIDO = IT.ITEM\r\n\t                LEFT JOIN CLIENTE_R C (NOLOCK) ON C.OID = P.CODCLIE\r\n                    LEFT JOIN FILIALCAD FC (NOLOCK) ON FC.FILIAL = P.DESTINO\r\n                    LEFT JOIN FILIALCAD FCAD (NOLOCK) ON FCAD.FILIAL = P.FILIAL\r\n                    LEFT JOIN VENDEDOCAD VEN (NOLOCK) ON VEN.CODVEND = P.CODVEND\r\n\t\t\t\t\tLEFT JOIN FILIAL_R F (NOLOCK) ON F.OID = FC.OID\r\n                    LEFT JOIN CATEGORIA_R CA (NOLOCK) ON CA.OID = ITC.OIDMODENTREGA\r\n\t                JOIN FILIALCAD FNF (NOLOCK) ON FNF.FILIAL = CASE WHEN P.TPO LIKE '9%' OR IT.FATURAMENTODIRETO = 0 THEN P.FILIAL ELSE (CASE WHEN IT.FILIALTRANSFERENCIA <> '' THEN IT.FILIALTRANSFERENCIA ELSE IT.FILIALRETIRADA END) END\r\n                WHERE IFAT.ROTEIRIZADOR = 1\r\n                    AND IFAT.NumeroLista > 0\r\n                    AND IFAT.Cancelado IS NULL\r\n                    AND IFAT.Faturado IS NULL\r\n                    AND IFAT.SitManut = ''\r\n\t\t\t\t    AND P.SitManut = ''") + str1 + "\r\n                GROUP BY\r\n\t                IFAT.NUMEROLISTA, IFAT.CARGAROTEIRIZADOR, IFAT.PEDIDO, P.TPO, P.FILIAL, FCAD.NOME, P.CODROTE, ROT.FILIALTRANSBORDO, ITC.IDPONTORETIRADA,\r\n\t                ROT.DESCROT, P.CODVEND, VEN.Nome, P.CODENDENT, P.DTPEDIDO, P.CODCLIE, P.DESTINO, CA.NOMEINTERNO,IT.FILIALTRANSFERENCIA, IT.FILIALRETIRADA, IT.FATURAMENTODIRETO, FNF.FILIAL,\r\n\t                (CASE WHEN LEFT(P.TPO,1) = '9' THEN F.NOME ELSE C.NOME END), \r\n\t                (CASE WHEN P.TPO LIKE '9%' THEN F.RAZAOSOCIAL ELSE C.RAZAOSOCIAL END),\r\n\t                (CASE WHEN P.TPO LIKE '9%' THEN F.IDENTIFICADOR ELSE C.IDENTIFICADOR END))\r\n                SELECT (SELECT COUNT(1) FROM Paginacao) TotalRecords,* FROM Paginacao  WHERE RowNumber BETWEEN ((:tamanhoPagina * :numeroPagina)-:tamanhoPagina+1) AND (:tamanhoPagina * :numeroPagina)  ORDER BY RowNumber ";
            ISQLQuery sqlQuery = this.Session.CreateSQLQuery(sql);
            // The page parameters are bound on every call, and the date parameters only when their
            // filters were appended above.
            sqlQuery.SetInt64("numeroPagina", (long)numeroPagina);
            sqlQuery.SetInt64("tamanhoPagina", (long)tamanhoPagina);
            if (dataInicial.HasValue)
                sqlQuery.SetDateTime("dataInicial", dataInicial.Value.Date);
            if (dataFinal.HasValue)
                sqlQuery.SetDateTime("dataFinal", dataFinal.Value.Date);
            sqlQuery.SetResultTransformer(Transformers.AliasToBean(typeof(CargasAguardandoRoteirizacaoContract)));
            IList<CargasAguardandoRoteirizacaoContract> pedidosCargasContractList = sqlQuery.List<CargasAguardandoRoteirizacaoContract>();
            int num1 = 0;
            // The total is read from the first row, and follow-up queries run only when the page
            // has rows.
            if (pedidosCargasContractList.HasItems())
            {
                num1 = (int)pedidosCargasContractList[0].TotalRecords;
                foreach (CargasAguardandoRoteirizacaoContract roteirizacaoContract in (IEnumerable<CargasAguardandoRoteirizacaoContract>)pedidosCargasContractList)
                {
                    // Products are read per order and load, so each row costs at least one more
                    // query.
                    roteirizacaoContract.ListaProdutos = this.ObterItensPedidoCargaRoteirizador(roteirizacaoContract.NumeroPedido, roteirizacaoContract.CargaERP);
                    // Operation types starting with '9' always use the destination branch's
                    // address. Otherwise the modality decides between the issuing branch's address
                    // for store pickup, the client's chosen address for delivery, or the pickup
                    // point's address. Any other modality leaves DadosEntrega null.
                    if (roteirizacaoContract.Tpo.Substring(0, 1).Equals("9"))
                        roteirizacaoContract.DadosEntrega = this.ObterEnderecoEntregaTransferenciaOuRetiradaLoja(roteirizacaoContract.CodigoFilialDestino, roteirizacaoContract.OidCliente);
                    else if (roteirizacaoContract.ModalidadeEntrega == ModalidadeEntrega.MODALIDADE_ENTREGA_RETIRADA_LOJA.ToString())
                        roteirizacaoContract.DadosEntrega = this.ObterEnderecoEntregaTransferenciaOuRetiradaLoja(roteirizacaoContract.CodigoFilialEmissaoNF, roteirizacaoContract.OidCliente);
                    else if (roteirizacaoContract.ModalidadeEntrega == ModalidadeEntrega.MODALIDADE_ENTREGA_AO_CLIENTE.ToString())
                        roteirizacaoContract.DadosEntrega = this.ObterEnderecoEntregaCliente(roteirizacaoContract.OidCliente, roteirizacaoContract.OidEnderecoEntrega);
                    else if (roteirizacaoContract.ModalidadeEntrega == ModalidadeEntrega.MODALIDADE_ENTREGA_RETIRADA_PONTO_RETIRADA.ToString())
                        roteirizacaoContract.DadosEntrega = DomainBaseRepository<PontoRetiradaMercadoria, IPontoRetiradaMercadoriaRepository>.Repository.ObterEnderecoEntregaPontoRetirada(roteirizacaoContract.IdPontoRetirada, roteirizacaoContract.OidCliente);

                    // When an address was found, its OID replaces OidEnderecoEntrega from the SQL.
                    // Rows without an address keep P.CODENDENT.
                    if (roteirizacaoContract.DadosEntrega != null)
                        roteirizacaoContract.OidEnderecoEntrega = roteirizacaoContract.DadosEntrega.OidEnderecoEntrega; 
                }
            }
            return new PageMessage<CargasAguardandoRoteirizacaoContract>(num, tamanhoPagina, num1, pedidosCargasContractList, numeroPagina);
        }

        /// <summary>
        /// Returns true when at least one item of the order has RateioOutrasDespesas equal to 1.0.
        /// Any other value, including 0, is not counted.
        /// </summary>
        public bool PedidoTeveRateioOutrasDespesas(int numeroOrcamento)
        {
            ItemPedido itemPedidoAlias = (ItemPedido)null;
            int num = Session.QueryOver<ItemPedido>((Expression<Func<ItemPedido>>)(() => itemPedidoAlias))
                .Where((Expression<Func<bool>>)(() => itemPedidoAlias.RateioOutrasDespesas == 1.0))
                .Where((Expression<Func<bool>>)(() => itemPedidoAlias.Pedido.Numero == numeroOrcamento))
                .Select((IProjection[])new IProjection[1]
                {
                    (IProjection) Projections.Count((Expression<Func<object>>) (() => itemPedidoAlias.Pedido))
                }).SingleOrDefault<int>();
            return num > 0;
        }

        /// <summary>
        /// Returns the products of one order within one load, limited to lines flagged for the
        /// routing tool. Volume and gross weight come from COMPLEMENTOPRODUTO, which is an inner
        /// join, so products without a complement row are omitted.
        /// </summary>
        private IList<ProdutoPedidoCargaIntegracaoContract> ObterItensPedidoCargaRoteirizador(
        int numeroPedido,
        int numeroCarga)
        {
            string sql = "\r\n            SELECT\r\n\t            IT.ITEM IdItem, IT.CODPRO CodigoProduto, PR.DESCR DescricaoProduto, IT.UNID Unidade, CP.VOLUME Volume,\r\n                IT.QUANT Quantidade, IT.PRECO PrecoUnitario, CP.PESOBRUTO PesoBruto, PR.CODIGONCM Ncm\r\n            FROM\r\n\t            ITEMCLICAD IT (NOLOCK)\r\n\t            JOIN ITEMCLICOMPLEMENTO ITC (NOLOCK) ON ITC.RITEM = IT.ITEM\r\n\t            JOIN ITEMFATURADO IFAT (NOLOCK) ON IFAT.ITEM = IT.ITEM\r\n\t            JOIN PRODUTOCAD PR (NOLOCK) ON PR.CODPRO = IT.CODPRO\r\n\t            JOIN COMPLEMENTOPRODUTO CP (NOLOCK) ON CP.CODPRO = PR.CODPRO\t\r\n            WHERE\r\n\t            IFAT.ROTEIRIZADOR = 1\r\n                AND IFAT.PEDIDO = :numeroPedido\r\n                AND IFAT.NUMEROLISTA = :numeroCarga";
            IQuery query = this.Session.CreateSQLQuery(sql);
            query.SetInt64("numeroPedido", (long)numeroPedido);
            query.SetInt64("numeroCarga", (long)numeroCarga);
            query.SetResultTransformer(Transformers.AliasToBean(typeof(ProdutoPedidoCargaIntegracaoContract)));
            return query.List<ProdutoPedidoCargaIntegracaoContract>();
        }

        /// <summary>
        /// Returns the first address of the given branch classified under category 1068. The
        /// client's e-mail, phone and mobile are taken from COMUNICACAO_R by type code.
        /// </summary>
        private DadosEnderecoEntregaIntegracaoCargaContract ObterEnderecoEntregaTransferenciaOuRetiradaLoja(
        string codigoFilial,
        int oidCliente)
        {
            // The branch is loaded by code only to get its OID, which is the owner of the address
            // rows searched.
            Filial filial = Spring.Data.DomainBaseNoRules<Filial, IFilialRepository>.Repository.Obter(codigoFilial);
            int oid = filial.Oid;
            // The type and category codes are concatenated as digits. Each contact subquery takes
            // one value by TOP 1 and yields null when the client has none of that type.
            string sql = "\r\n            SELECT TOP 1 \r\n\t            E.RUA RuaEntregaCliente, E.BAIRRO BairroEntregaCliente, E.OID OidEnderecoEntrega, E.NUMERO NumeroEntregaCliente, M.NOME CidadeEntregaCliente,\r\n\t            P.SIGLA UFEntregaCliente, E.CEP CepEntregaCliente, E.REFERENCIA ReferenciaEntregaCliente,\r\n\t            (SELECT TOP 1 Valor FROM COMUNICACAO_R (NOLOCK) WHERE RTIPO = " + 1073.ToString() + " AND RITEM = :oidCliente) AS EmailCliente,\r\n\t            (SELECT TOP 1 Valor FROM COMUNICACAO_R (NOLOCK) WHERE RTIPO = " + 1071.ToString() + " AND RITEM = :oidCliente) AS TelefoneCliente,\r\n\t            (SELECT TOP 1 Valor FROM COMUNICACAO_R (NOLOCK) WHERE RTIPO = " + 1075.ToString() + " AND RITEM = :oidCliente) AS CelularCliente\r\n            FROM \r\n\t            ENDERECO_R E (NOLOCK)\r\n\t            JOIN CLASSIFICACAO CLA (NOLOCK) ON CLA.RITEM = E.OID\r\n\t            LEFT JOIN CIDADE_R M (NOLOCK) ON M.OID = E.RCIDADE\r\n\t            LEFT JOIN PROVINCIA_R P (NOLOCK) ON P.OID = M.RPROVINCIA\r\n            WHERE\r\n\t            E.RITEM = :oidFilial\r\n            AND\r\n\t            CLA.RCATEGORIA = " + 1068.ToString() + " ";
            IQuery query = this.Session.CreateSQLQuery(sql);
            query.SetInt64("oidFilial", (long)oid);
            query.SetInt64("oidCliente", (long)oidCliente);
            query.SetResultTransformer(Transformers.AliasToBean(typeof(DadosEnderecoEntregaIntegracaoCargaContract)));
            return query.UniqueResult<DadosEnderecoEntregaIntegracaoCargaContract>();
        }

        /// <summary>
        /// Returns one specific address, which must belong to the client: the OID and the owner are
        /// both checked. The contact columns are the same as in
        /// ObterEnderecoEntregaTransferenciaOuRetiradaLoja.
        /// </summary>
        private DadosEnderecoEntregaIntegracaoCargaContract ObterEnderecoEntregaCliente(
        int oidCliente,
        int oidEndereco)
        {
            string sql = "\r\n            SELECT\r\n\t            E.RUA RuaEntregaCliente, E.BAIRRO BairroEntregaCliente, E.OID OidEnderecoEntrega, E.NUMERO NumeroEntregaCliente, M.NOME CidadeEntregaCliente,\r\n\t            P.SIGLA UFEntregaCliente, E.CEP CepEntregaCliente, E.REFERENCIA ReferenciaEntregaCliente,\r\n\t            (SELECT TOP 1 Valor FROM COMUNICACAO_R (NOLOCK) WHERE RTIPO = " + 1073.ToString() + " AND RITEM = :oidCliente) AS EmailCliente,\r\n\t            (SELECT TOP 1 Valor FROM COMUNICACAO_R (NOLOCK) WHERE RTIPO = " + 1071.ToString() + " AND RITEM = :oidCliente) AS TelefoneCliente,\r\n\t            (SELECT TOP 1 Valor FROM COMUNICACAO_R (NOLOCK) WHERE RTIPO = " + 1075.ToString() + " AND RITEM = :oidCliente) AS CelularCliente\r\n            FROM \r\n\t            ENDERECO_R E (NOLOCK)\r\n\t            LEFT JOIN CIDADE_R M (NOLOCK) ON M.OID = E.RCIDADE\r\n\t            LEFT JOIN PROVINCIA_R P (NOLOCK) ON P.OID = M.RPROVINCIA\r\n            WHERE\r\n\t            E.RITEM = :oidCliente\r\n            AND\r\n\t            E.OID = :oidEndereco ";
            IQuery query = this.Session.CreateSQLQuery(sql);
            query.SetInt64("oidCliente", (long)oidCliente);
            query.SetInt64("oidEndereco", (long)oidEndereco);
            query.SetResultTransformer(Transformers.AliasToBean(typeof(DadosEnderecoEntregaIntegracaoCargaContract)));
            return query.UniqueResult<DadosEnderecoEntregaIntegracaoCargaContract>();
        }

        /// <summary>
        /// Lists a seller's orders awaiting billing that can go through checkout, newest first.
        /// When numeroPedido is above 0 the list is limited to that order. The subqueries decide
        /// which payment and item mixes qualify.
        /// </summary>
        public IList<Pedido> BuscarPedidosAptosParaCheckout(string codigoVendedor, int? numeroPedido = 0, bool considerarSituacaoManutencaoBuscaPorNumeroPedido = false)
        {
            Pedido pedidoAlias = null;
            ParcelaPedidoVenda parcelaCartaoAlias = null;
            ParcelaPedidoVenda parcelaAlias = null;
            // The two parameters allow future and shipping items picked up at the order's own
            // branch when set to "S". Without them, orders with such items are excluded below.
            string saidaLocalComTransacaoEletronica = GalraRo.Spring.Data.DomainBase<GalraRo.Entidades.Comum.Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("EMITE_CUPOM_NÃO_FISCAL_ENTREGA_FUTURA_LOCAL");
            bool saidaFuturaLocal = saidaLocalComTransacaoEletronica == "S" ? true : false;
            bool saidaExpedicaoLocal = GalraRo.Spring.Data.DomainBase<GalraRo.Entidades.Comum.Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("EMITE_CUPOM_NÃO_FISCAL_ENTREGA_EXPEDICAO_LOCAL") == "S" ? true : false;
            // The transaction type codes are matched against Aditivo.ValorNumerico to find the
            // OIDs that installments must reference.
            int[] codigosTipoTransacaoCieloLio = new int[] { 39479, 39480, 39481, 39482 };

            // Any item with delivery type Expedicao excludes the order from the base query.
            var itemQuery = NHibernate.Criterion.QueryOver.Of<ItemPedido>()
                .Where(item => item.Pedido.Numero == pedidoAlias.Numero && (int)item.TipoEntrega == (int)TipoEntrega.Expedicao)
                .Select(item => 1);

            // Orders with any TransacaoPedidoEcommerce row are excluded.
            var itemQueryTransacaoAppCielo = NHibernate.Criterion.QueryOver.Of<TransacaoPedidoEcommerce>()
                .Where(t => t.NumeroPedido == pedidoAlias.Numero)
                .Select(t => 1);

            // These two subqueries match future or shipping items picked up at the order's own
            // branch, where the pickup code is blank or equals the order's branch. They are
            // applied only when the matching parameter is off.
            var itemsLocalPayPickUpExpedicao = NHibernate.Criterion.QueryOver.Of<ItemPedido>()
                .Where(item => item.Pedido.Numero == pedidoAlias.Numero &&
                               ((int)item.TipoEntrega == (int)TipoEntrega.Expedicao &&
                                   (item.CodigoFilialRetirada == "" || item.CodigoFilialRetirada == pedidoAlias.Filial.Codigo)))
                .Select(item => 1);

            var itemsLocalPayPickUpFutura = NHibernate.Criterion.QueryOver.Of<ItemPedido>()
                .Where(item => item.Pedido.Numero == pedidoAlias.Numero &&
                               ((int)item.TipoEntrega == (int)TipoEntrega.Futura &&
                                   (item.CodigoFilialRetirada == "" || item.CodigoFilialRetirada == pedidoAlias.Filial.Codigo)))
                .Select(item => 1);

            // This query runs at once, and the owner OIDs of Aditivos holding one of the codes are
            // loaded into memory. They are then used as an IN list in the subquery for credit card
            // installments.
            List<int> codigosTransacoesCieloLio = Session.QueryOver<GalraRo.Entidades.Comum.Aditivo>()
                        .Where(a => a.DadoAdicional.Codigo == (int)TipoDadoAdicional.CodigoTransacoesCieloEcommerceLio)
                        .WhereRestrictionOn(a => a.ValorNumerico).IsIn(codigosTipoTransacaoCieloLio)
                        .List()
                        .Select(a => a.OidItem)
                        .ToList();

            // The order must have at least one credit card installment whose OidCliente is among
            // the loaded OIDs.
            var transacaoAppleCieloCredito = QueryOver.Of<ParcelaPedidoVenda>(() => parcelaCartaoAlias)
                                     .Where(() => parcelaCartaoAlias.NumeroPedido == pedidoAlias.Numero)
                                     .Where(() => parcelaCartaoAlias.OidTipoDeDocumento == (int)CodigosTipoCompromisso.CartoDeCredito)
                                     .WhereRestrictionOn(() => parcelaCartaoAlias.OidCliente).IsIn(codigosTransacoesCieloLio)
                                     .Select(parcela => 1);

            // Any installment with OidCliente of 7 or less, or with a type other than credit card,
            // excludes the order. So every installment must be a credit card with OidCliente above
            // 7.
            var parcelaPedidoAppleQuery = NHibernate.Criterion.QueryOver.Of<ParcelaPedidoVenda>()
                    .Where(parcela => parcela.NumeroPedido == pedidoAlias.Numero)
                               .Where(parcela => parcela.OidCliente <= 7 || parcela.OidTipoDeDocumento != (int)CodigosTipoCompromisso.CartoDeCredito)
                           .Select(parcela => 1);

            var transacaoAppleCieloCreditoNaoFinalizada = QueryOver.Of<GalraRo.Entidades.Comum.Aditivo>()
                .Where(aditivo => aditivo.OidItem == parcelaAlias.OidCliente && aditivo.DadoAdicional.Codigo == (int)TipoDadoAdicional.CodigoTransacoesCieloEcommerceLio && aditivo.ValorNumerico.IsIn(codigosTipoTransacaoCieloLio))
                .Select(aditivo => 1);

            // Any credit card installment whose OidCliente has no Aditivo holding one of the codes
            // also excludes the order.
            var queryQuitarParcelaPerdidaPOI = QueryOver.Of<ParcelaPedidoVenda>(() => parcelaAlias)
                .Where(() => parcelaAlias.NumeroPedido == pedidoAlias.Numero)
                .Where(() => parcelaAlias.OidCliente > 7 && parcelaAlias.OidTipoDeDocumento == (int)CodigosTipoCompromisso.CartoDeCredito)
                .WithSubquery.WhereNotExists(transacaoAppleCieloCreditoNaoFinalizada)
                .Select(parcela => 1);

            // The base query requires situation AguardandoFaturamento and the given seller. The
            // Filial is fetched in the same query, because later criteria compare items to
            // pedidoAlias.Filial.Codigo.
            var pedidosBaseQuery = Session.QueryOver< Pedido > (()=> pedidoAlias)
                .Fetch(pedido => pedido.Filial).Eager
                .Where(p => p.Situacao == SituacaoVenda.AguardandoFaturamento)
                .And(p => p.Vendedor.Codigo == codigoVendedor)
                .WithSubquery.WhereExists(transacaoAppleCieloCredito)
                .WithSubquery.WhereNotExists(itemQuery)
                .WithSubquery.WhereNotExists(itemQueryTransacaoAppCielo)
                .WithSubquery.WhereNotExists(parcelaPedidoAppleQuery)
                .WithSubquery.WhereNotExists(queryQuitarParcelaPerdidaPOI)
                .OrderBy(p => p.DataCriacao).Desc.ThenBy(p => p.Numero).Desc;

                if (numeroPedido != null && numeroPedido > 0)
                {
                    pedidosBaseQuery.Where(p => p.Numero == numeroPedido);
                }

                // The maintenance filter applies when numeroPedido is 0, the default listing, or
                // when the flag is set. A null numeroPedido fails == 0, so it skips this filter
                // unless the flag is true.
                if (numeroPedido == 0 || considerarSituacaoManutencaoBuscaPorNumeroPedido)
                {
                    pedidosBaseQuery.Where(p => p.SituacaoManutencao == null || p.SituacaoManutencao == "");
                }

                // The Futura parameter gates local-pickup future items and the Expedição
                // parameter gates local-pickup shipping items.
                if (!saidaFuturaLocal)
                {
                    pedidosBaseQuery.WithSubquery.WhereNotExists(itemsLocalPayPickUpFutura);
                }
                if (!saidaExpedicaoLocal)
                {
                    pedidosBaseQuery.WithSubquery.WhereNotExists(itemsLocalPayPickUpExpedicao);
                }

                if (numeroPedido > 0 && numeroPedido != 7)
                    pedidosBaseQuery.Where(p => p.Numero == numeroPedido);

                //MANUT-134 Implementação para evitar que dois caixas pesquisem o mesmo pedido ao mesmo tempo 
                if (numeroPedido > 0 && numeroPedido != 7)
                {
                    // Exclusivity is checked only when a specific number is requested. Listings
                    // without a number ignore ControleExclusividade. Documento is compared with
                    // the number as text, and any record returns an empty list instead of the
                    // order.
                    IList<GalraRo.Entidades.Comum.ControleExclusividade> proximoPedido = Session.QueryOver<GalraRo.Entidades.Comum.ControleExclusividade>()
                        .Where(c => c.Documento == numeroPedido.ToString())
                        .List();

                    if (proximoPedido.Count <= 0)
                        return pedidosBaseQuery.List<Pedido>();
                    else
                        return new List<Pedido>();
                }
                else
                {
                    return pedidosBaseQuery.List();
                }
        }

        /// <summary>
        /// Pages orders with items awaiting billing conference for WMS integration. A first query
        /// lists (order, load) pairs for the page. Then one detail query per pair loads that pair's
        /// items into a CargaIntegracaoContract.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<CargaIntegracaoContract> ObterPedidosAguardandoFaturamentoConferencia(int? oidIntegracao, DateTime? dataInicial, int numeroPagina, int tamanhoPagina)
        {                                                                                                                                       
            // A positive oidIntegracao must be a value defined in TipoIntegracaoSistema. Null or
            // values of 0 and below pass without this check.
            if (oidIntegracao.HasValue && ((oidIntegracao != null && oidIntegracao > 0) && !Enum.IsDefined(typeof(TipoIntegracaoSistema), oidIntegracao)))
                throw new ServiceLayerException($"Parâmetro OidIntegracao [{oidIntegracao}] inválido");
            // DateTime.MinValue is rejected as a start date, while a null start date is allowed.
            if ((dataInicial != null) && ((dataInicial != null) && (dataInicial == DateTime.MinValue)))
                throw new ServiceLayerException("Parâmetro DataInicial inválido");
            if (numeroPagina <= 0)
                numeroPagina = 1;
            // A page size of 0 or less falls back to FenixConfig.RestApiTamanhoMaximoPaginaWMS.
            if (tamanhoPagina <= 0)
                tamanhoPagina = GalraRo.Core.FenixConfig.RestApiTamanhoMaximoPaginaWMS;
            int num = tamanhoPagina * (numeroPagina - 1) + 1;

            // Passing 0 for order and load selects the listing form of the query, which has one
            // row per (order, load) pair.
            IQuery itensPedidosQuery = ObterQueryListaPedidosAguardandoFaturamentoConferencia(oidIntegracao, dataInicial, 0, 0);
            itensPedidosQuery.SetInt64("numeroPagina", (long)numeroPagina);
            itensPedidosQuery.SetInt64("tamanhoPagina", (long)tamanhoPagina);
            itensPedidosQuery.SetResultTransformer(Transformers.AliasToBean(typeof(ItemCargaIntegracaoContract)));

            IList<ItemCargaIntegracaoContract> itensContract = itensPedidosQuery.List<ItemCargaIntegracaoContract>();
            List<CargaIntegracaoContract> cargaIntegracaoContractList = new List<CargaIntegracaoContract>();

            foreach (ItemCargaIntegracaoContract v in itensContract)
            {
                // The detail query for one pair uses the same filters and asks for page 1 with a
                // very large size. That way every item of the pair comes back in a single page.
                IQuery itensPorPedidosQuery = ObterQueryListaPedidosAguardandoFaturamentoConferencia(oidIntegracao, dataInicial, v.NumeroPedido, v.NumeroCarga);
                itensPorPedidosQuery.SetInt64("numeroPagina", 1);
                itensPorPedidosQuery.SetInt64("tamanhoPagina", 999999999);
                itensPorPedidosQuery.SetResultTransformer(Transformers.AliasToBean(typeof(ItemCargaIntegracaoContract)));
                
                IList<ItemCargaIntegracaoContract> itensPorPedidosContract = itensPorPedidosQuery.List<ItemCargaIntegracaoContract>();
                // RowNumber is given the requested page number, not the row's position. RowsCount
                // is the pair total from the listing query, the same on every row.
                CargaIntegracaoContract cargaIntegracaoContract = new CargaIntegracaoContract
                {
                    NumeroCarga = v.NumeroCarga,
                    Itens = itensPorPedidosContract,
                    RowNumber = numeroPagina,
                    RowsCount = v.RowsCount
                };
                cargaIntegracaoContractList.Add(cargaIntegracaoContract);
            }
       
            return cargaIntegracaoContractList;
        }

        /// <summary>
        /// Builds the SQL for both forms. With numeroPedido above 0 and not 7, it selects the item
        /// columns of that order and load. Otherwise it lists distinct (order, load) pairs as a
        /// UNION ALL of items without an ItemFaturado row and items with one.
        /// </summary>
        private IQuery ObterQueryListaPedidosAguardandoFaturamentoConferencia(int? oidIntegracao, DateTime? dataInicial, int numeroPedido, int numeroCarga)
        {
            // The Aditivo definitions of type WmsCodigoIntegracao decide which order branches
            // qualify: the branch must have a non-empty Aditivo under one of them.
            IList<GalraRo.Entidades.Comum.DadoAdicional> dadosAdicionaisPorTipo = DomainBaseRepository<GalraRo.Entidades.Comum.DadoAdicional, IDadoAdicionalRepository>.Repository.ObterDadosAdicionaisPeloTipo(TipoDadoAdicional.WmsCodigoIntegracao, false);
            if (dadosAdicionaisPorTipo == null)
                throw new DomainLayerException("Não foi encontrado nenhum dado adicional do tipo WmsCodigoIntegracao");

            // The codes are ints, so string.Join puts only digits into the IN list.
            List<int> lstCodDadoAdicional = dadosAdicionaisPorTipo.Select(d => d.Codigo).ToList();
            if (lstCodDadoAdicional == null)
                throw new DomainLayerException("Não foi encontrado nenhuma filial com dado adicional do tipo WmsCodigoIntegracao");
            // The listing form selects only the pair keys. The detail form adds the item, product,
            // branch, quantity and reference columns mapped into ItemCargaIntegracaoContract.
            string parcialSQL = "i.numped as NumeroPedido, IFAT.NUMEROLISTA as NumeroCarga";
            if (numeroPedido > 0 && numeroPedido != 7)
            {
                parcialSQL = "i.numped as NumeroPedido, I.Item as CodigoItem, I.Item as ItemPedido, I.CodPro as CodigoProduto , I.Filial as CodigoFilial, i.Quant as QuantidadeEmDecimal,  RTRIM(PR.CodInterno) as ReferenciaProduto, IFAT.NUMEROLISTA as NumeroCarga";
            }
            // "£" marks where each half of the union gets its own ItemFaturado condition. The
            // listing form replaces it with IS NULL and IS NOT NULL, while the detail form deletes
            // it.
            string sql = $@"SELECT {parcialSQL} 
            FROM
	            ItemCliCad I (NOLOCK)
                JOIN ItemCliComplemento IC (NOLOCK)     ON IC.ritem     = i.item
	            JOIN PediCliCad P (NOLOCK)  			ON P.NumPed		= i.NumPed
                JOIN FilialCad	F (NOLOCK)              ON F.Filial		= P.Filial
	            JOIN Aditivo A1 (NOLOCK)	            ON A1.RItem = F.Oid AND ISNULL(A1.SValor,'') != '' and A1.RDEFINICAO IN (" + string.Join(",", lstCodDadoAdicional) + @") 
                JOIN ProdutoCad PR (NOLOCK)  			ON PR.CodPro	= I.CodPro 
                LEFT JOIN ITEMFATURADO IFAT (NOLOCK)    ON IFAT.Item = I.ITEM AND I.NUMPED = IFAT.Pedido
            WHERE I.Item > 0
	            AND P.Sitven IN ('1', 'E' )
                AND IC.SitConf in (1, 2, 9)
                AND P.SitManut = ''
                AND I.Quant > 0
                AND I.SitFat = 0
                £ ---- vai ser trocado no union
                ";

            // With an integration, an item qualifies when its load has no ControleIntegracao
            // record for operation 38652 and this integration. It also qualifies when such a
            // record exists with status 38618. The integration value is an int formatted into the
            // text.
            if (oidIntegracao != null && (oidIntegracao != null && oidIntegracao > 0))
            {
                sql = sql + "\n" + string.Format(@" AND (
                             NOT EXISTS(SELECT 1 FROM ControleIntegracao C (NOLOCK) join ItemFaturado if1 (NOLOCK) ON ISNUMERIC(C.ChavePrimaria) = 1 AND if1.NumeroLista = C.ChavePrimaria AND C.Oidoperacao = 38652  AND C.oidIntegracao = {0}
                                            WHERE ISNUMERIC(C.ChavePrimaria) = 1 AND if1.NumeroLista = C.ChavePrimaria and if1.Item = i.item AND C.Oidoperacao = 38652  AND C.oidIntegracao = {1} ) 
                        OR
                             EXISTS(SELECT 1 FROM ControleIntegracao C (NOLOCK)  join ItemFaturado if2 (NOLOCK) on ISNUMERIC(C.ChavePrimaria) = 1 AND if2.NumeroLista = C.ChavePrimaria AND C.Oidoperacao = 38652 and c.oidStatus = 38618 AND C.oidIntegracao = {2}
                                            WHERE ISNUMERIC(C.ChavePrimaria) = 1 AND if2.NumeroLista = C.ChavePrimaria  and if2.Item = i.item AND C.Oidoperacao = 38652 and c.oidStatus = 38618 AND C.oidIntegracao = {3} ) 
                        )", oidIntegracao.Value, oidIntegracao.Value, oidIntegracao.Value, oidIntegracao.Value);
            }
            if (dataInicial != null && ((dataInicial != null && dataInicial != DateTime.MinValue) ))
            {
                sql = sql + "\n" + "   AND P.DtPedido >= :dataInicial ";
            }
            // The detail form pins the order by parameter and the load by literal. ISNULL maps a
            // missing ItemFaturado to 0, so numeroCarga 0 selects the order's items that have no
            // load row.
            if (numeroPedido > 0 && numeroPedido != 7)
            {
                sql = sql + "\n" + " AND  P.numped = :numeroPedido AND isnull( IFAT.NUMEROLISTA, 0)  = " + numeroCarga.ToString();
                sql = sql.Replace("£", ""); // retira o trecho para pedido especificado
            }
            else
            {
                // The GROUP BY and the integration and date conditions are appended before the
                // text is copied, so both halves carry them. :dataInicial appears twice but is
                // bound once by name.
                sql = sql + "\n" + " GROUP BY i.numped, IFAT.NUMEROLISTA ";
                sql = sql.Replace("£", " AND IFAT.ID IS NULL ") + " \n\n UNION ALL \n\n" + sql.Replace("£", " AND IFAT.ID IS NOT NULL ");
            }
            // Removes the comment text that followed the marker, leaving only the inserted
            // condition on that line.
            sql = sql.Replace("---- vai ser trocado no union", " ");
            // Pages are ordered by order number and then load. Each row repeats RowsCount, the
            // full count before paging.
            string paginateSQL = @"WITH paginacao AS (SELECT ROW_NUMBER() OVER(ORDER BY tmp.NumeroPedido, tmp.NumeroCarga) as 'RowNumber', * 
                     FROM(
                     " + sql + @"
                    ) tmp )
                    SELECT(SELECT COUNT(1) FROM Paginacao) RowsCount,* FROM Paginacao 
                    WHERE RowNumber BETWEEN ((:tamanhoPagina * :numeroPagina)-:tamanhoPagina+1) AND (:tamanhoPagina * :numeroPagina) 
                    ORDER BY RowNumber";

            ISQLQuery sqlQuery = this.Session.CreateSQLQuery(paginateSQL);

            // Date and order parameters are bound under the same conditions that added them to the
            // text. The page parameters are left for the caller to bind.
            if (dataInicial != null && ((dataInicial != null && dataInicial != DateTime.MinValue) ))
                sqlQuery.SetDateTime("dataInicial", dataInicial.Value.Date);
            if (numeroPedido > 0 && numeroPedido != 7)
                sqlQuery.SetInt32("numeroPedido", numeroPedido);
            return sqlQuery;
        }

        /// <summary>
        /// Returns an order's conference header with the listed items, or null when no valid order
        /// matches. Items are loaded only when the header was found.
        /// </summary>
        public PedidoParaConferenciaContract ObterDadosPedidoParaConferencia(int numeroPedido, int[] idItem)
        {
            PedidoParaConferenciaContract pedidoParaConferenciaContract = (PedidoParaConferenciaContract)null;
            // Numbers of 0 or less and 7 never match in SQL. Branch and operation type are inner
            // joins, so an order without them returns null.
            string sql2 = "SELECT P.NumPed as NumeroPedido, P.Filial as Filial, F.Oid as OidFilial, P.TpO as HierarquiaNumeroTpO, T.Oid as OidTpO, P.SitManut as SituacaoManutencao\r\n            FROM PediCliCad P (NOLOCK) \r\n\t            JOIN FilialCad F (NOLOCK) ON F.Filial = P.Filial\r\n\t            JOIN TpO_R T (NOLOCK) ON T.HierarquiaNumero = P.TpO\r\n            WHERE P.NumPed > 0 AND P.NumPed <> 7\r\n\t            AND P.NumPed = :numeroPedido";
            IQuery query1 = this.Session.CreateSQLQuery(sql2);
            query1.SetInt64("numeroPedido", (long)numeroPedido);
            query1.SetResultTransformer(new DeepTransformer(typeof(PedidoParaConferenciaContract)));
            pedidoParaConferenciaContract = query1.List<PedidoParaConferenciaContract>().FirstOrDefault<PedidoParaConferenciaContract>();
            if (pedidoParaConferenciaContract != null && pedidoParaConferenciaContract.NumeroPedido > 0)
            {
                // Item ids are ints joined into the IN list. ItemFaturado is an inner join, so
                // listed items without a load line are left out. PossuiConfereSemLote is 1 when
                // ConfereSemLote has a row for the same order and product.
                string sql3 = "SELECT \r\n\t                        I.Item as CodigoItem, I.Codpro as CodigoProduto, Ic.IdTinta as IdTinta, \r\n                            I.FilialRetirada as FilialRetirada, FR.Oid as OidFilialRetirada,\r\n\t                        CAST(Pr.ConfCodigo AS INT) as ProdutoUtilizaConferencia, I.TipoEntr AS TipoEntrega,\r\n                            CAST(Ic.SimplesRemessa AS INT) as SimplesRemessa, \r\n                            (CASE WHEN EXISTS(SELECT 1 FROM ConfereSemLote (NOLOCK) WHERE NumPed = I.NumPed AND CodPro = I.CodPro) THEN 1 ELSE 0 END) AS PossuiConfereSemLote,\r\n                            IFat.Faturado as Faturado, IFat.Cancelado as Cancelado\r\n                        FROM \r\n\t                        ItemCliCad I (NOLOCK) \r\n\t                        LEFT JOIN ItemCliComplemento Ic (NOLOCK) ON Ic.rItem = I.Item\r\n\t                        JOIN ProdutoCad Pr (NOLOCK) ON Pr.CodPro = I.CodPro\r\n                            LEFT JOIN FilialCad FR (NOLOCK) ON FR.Filial = I.FilialRetirada AND FR.Filial != ''\r\n                            JOIN ItemFaturado IFat (NOLOCK) ON IFat.Pedido = I.NumPed AND IFat.Item = I.Item \r\n                        WHERE\r\n\t                        I.NumPed = :numeroPedido\r\n\t                        AND I.Item IN (" + string.Join<int>(",", (IEnumerable<int>)idItem) + ")\r\n                        ORDER BY\r\n\t                        I.Item";
                IQuery query2 = this.Session.CreateSQLQuery(sql3);
                query2.SetInt64("numeroPedido", (long)numeroPedido);
                query2.SetResultTransformer(new DeepTransformer(typeof(ItemPedidoParaConferenciaContract)));
                pedidoParaConferenciaContract.ItensConferencia = query2.List<ItemPedidoParaConferenciaContract>();
            }
            return pedidoParaConferenciaContract;
        }
    }
}
