/*
 * Reads and pages the routing-control records kept per outgoing invoice item, mixing NHibernate
 * QueryOver lookups with hand-written SQL. The simple lookups filter
 * ControleRoteirizadorNotaFiscal by order number, invoice item or routing manifest id, and
 * ObterPorItemPedido reaches the invoice items through a correlated exists subquery. PorNota
 * builds one shared filter fragment and runs a paged header query. It then runs a second query for
 * the items of only the returned headers and attaches those items to their headers.
 * DefinirParametrosFiltro binds the named parameters that both queries share.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Core;
using GalraRo.Core.Logging;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace GalraRo.Integracao.Repositorios
{
    using Spring.Data.NHibernate;
    using GalraRo;
    using GalraRo.Repositorios.Integracao;

    public class ControleRoteirizadorNotaFiscalRepository : RepositoryBase<ControleRoteirizadorNotaFiscal>, IControleRoteirizadorNotaFiscalRepository
    {
        /// <summary>
        /// Matches on both NumeroOrdem and IDItemNotaFiscal from the contract. Take(1) with
        /// SingleOrDefault yields the first match, or null when none exists, instead of failing on
        /// duplicates.
        /// </summary>
        public ControleRoteirizadorNotaFiscal ObterPorNumeroOrdemItemNotaFiscal(ControleRoteirizadorNotaFiscalContract controleRoteirizadorNotaFiscalContract)
        {
            ControleRoteirizadorNotaFiscal controleRoteirizadorNotaFiscalAlias = null;
            return Session.QueryOver(() => controleRoteirizadorNotaFiscalAlias)
                          .Where(() => controleRoteirizadorNotaFiscalAlias.NumeroOrdem == controleRoteirizadorNotaFiscalContract.NumeroOrdem && controleRoteirizadorNotaFiscalAlias.IdItemNotaFiscal == controleRoteirizadorNotaFiscalContract.IDItemNotaFiscal)
                          .Take(1)
                          .SingleOrDefault();
        }

        /// <summary>
        /// Same first-match-or-null lookup, keyed only by the routing manifest id.
        /// </summary>
        public ControleRoteirizadorNotaFiscal ObterPorIDRomaneioRoteirizador(int IDRomaneioRoteirizador)
        {
            ControleRoteirizadorNotaFiscal controleRoteirizadorNotaFiscalAlias = null;
            return Session.QueryOver(() => controleRoteirizadorNotaFiscalAlias)
                          .Where(() => controleRoteirizadorNotaFiscalAlias.IDRomaneioRoteirizador == IDRomaneioRoteirizador)
                          .Take(1)
                          .SingleOrDefault();
        }

        /// <summary>
        /// Returns every record for the given order number, or an empty list when none match.
        /// </summary>
        public List<ControleRoteirizadorNotaFiscal> ObterPorNumeroOrdem(int NumeroOrdem)
        {
            ControleRoteirizadorNotaFiscal controleRoteirizadorNotaFiscalAlias = null;
            return Session.QueryOver(() => controleRoteirizadorNotaFiscalAlias)
                .Where(() => controleRoteirizadorNotaFiscalAlias.NumeroOrdem == NumeroOrdem)
                .List().ToList();
        }

        public List<ControleRoteirizadorNotaFiscal> ObterPorItemPedido(int itemPedido)
        {
            LogHelper.Performance<ControleRoteirizadorNotaFiscal>($"Ficha 408795 - ObterPorItemPedido - itemPedido={itemPedido}", true);
            ControleRoteirizadorNotaFiscal controleRoteirizadorNotaFiscalAlias = null;

            // Correlated subquery that refers to the outer alias: a control record qualifies when
            // its NumeroOrdem equals the invoice code of some invoice item tied to the given order
            // item. The Codigo > 0 test means an itemPedido of zero or less never matches.
            var subquery = QueryOver.Of<ItemNotaFiscalSaida>()
                .Where(ItNfSaida => ItNfSaida.ItemPedido.Codigo > 0 && ItNfSaida.ItemPedido.Codigo == itemPedido && controleRoteirizadorNotaFiscalAlias.NumeroOrdem == ItNfSaida.NotaFiscal.Codigo)
                .Select(async => 1);

            var query = Session
                .QueryOver(() => controleRoteirizadorNotaFiscalAlias)
                .Where(() => controleRoteirizadorNotaFiscalAlias.NumeroOrdem > 0)
                .WithSubquery
                .WhereExists(subquery)
                .List().ToList();

            return query;
        }

        public PageMessage<ControleRoteirizadorNotaFiscalDadosNFContract> PorNota(ControleRoteirizadorNotaFiscalPorNotaContract parametros)
        {
            // One-based number of the first record on the requested page: a page size of 20 and
            // page 3 give 20*2+1 = 41.
            int inicioRegistros = (parametros.TamanhoPagina * (parametros.NumeroPagina - 1)) + 1;
            string condicaoWhere = string.Empty;

            // A null or non-positive NumeroOrdem makes this comparison false, so no placeholder is
            // added.
            if (parametros.NumeroOrdem > 0)
                condicaoWhere += " AND C.NumeroOrdem = :numeroOrdem ";

            // The billed-state filter is always applied. Only this exact status value keeps rows
            // whose Faturado is null, and any other value, zero included, keeps only rows where it
            // is set. Because the value is positive, it also adds the status equality below.
            if (parametros.OidStatus == 38681)
                condicaoWhere += " AND ITF.Faturado is null ";
            else
                condicaoWhere += " AND ITF.Faturado is NOT null ";

            if (parametros.OidStatus > 0)
                condicaoWhere += " AND C.OidStatus = :oidStatus ";

            if (parametros.IDRomaneioRoteirizador > 0)
                condicaoWhere += " AND C.IDRomaneioRoteirizador = :idRomaneioRoteirizador ";

            // The CTE numbers the grouped header rows by NumeroOrdem, descending. The outer select
            // repeats the count of all of them as TotalRecords on every row and keeps only the
            // page window: size 20 and page 3 give RowNumber 41 to 60.
            var sql = $@"WITH paginacao AS 
            (SELECT ROW_NUMBER() OVER ( order by C.NumeroOrdem desc ) as 'RowNumber',  

                C.NumeroOrdem, RTRIM(N.NumNota) NumeroNota, RTRIM(N.Serie) SerieNota, N.Filial CodigoFilial, FNF.OID OidFilial,
                N.NumPed NumeroPedido, I.Remessa RemessaPedido, C.OidStatus, C.JsonEnviadoRoteirizador, C.IDRomaneioRoteirizador, 
                C.CodigoEventoRoteirizador, N.CodTran CodigoTransportadora, CG.NomeMotorista 
            FROM NFSaidaCad N (nolock)
	            JOIN ControleRoteirizadorNotaFiscal C (nolock) ON C.NumeroOrdem = N.NumOrd
				JOIN ITNFSaiCad IT (nolock) ON IT.NumOrd = N.NumOrd and C.IdItemNotaFiscal = IT.Id
	            JOIN ItemCliComplemento I (nolock) ON I.NumPed = N.NumPed and IT.ItemPedido = I.Ritem	               
	            JOIN ItemFaturado ITF (nolock) ON ITF.Item = IT.ItemPedido 
                JOIN FILIALCAD FNF (nolock) ON FNF.FILIAL = N.FILIAL
                JOIN CARGA CG (nolock) ON CG.NumeroLista = ITF.NumeroLista
            WHERE N.NumOrd > 0 {condicaoWhere} 
            GROUP BY C.NumeroOrdem, RTRIM(N.NumNota), RTRIM(N.Serie), N.Filial, FNF.OID,
                     N.NumPed, I.Remessa, C.OidStatus, C.JsonEnviadoRoteirizador, C.IDRomaneioRoteirizador, 
                     C.CodigoEventoRoteirizador, N.CodTran, CG.NomeMotorista
            )
            SELECT (SELECT COUNT(1) FROM Paginacao) TotalRecords,* FROM Paginacao  WHERE RowNumber BETWEEN ((:tamanhoPagina * :numeroPagina)-:tamanhoPagina+1) AND (:tamanhoPagina * :numeroPagina)  ORDER BY RowNumber ";

            var query = Session.CreateSQLQuery(sql);
            query.SetInt64("numeroPagina", parametros.NumeroPagina);
            query.SetInt64("tamanhoPagina", parametros.TamanhoPagina);
            // Binds only the filter placeholders that condicaoWhere actually added.
            DefinirParametrosFiltro(query, parametros);
            query.SetResultTransformer(Transformers.AliasToBean<ControleRoteirizadorNotaFiscalDadosNFContract>());
            var result = query.List<ControleRoteirizadorNotaFiscalDadosNFContract>();

            var total = 0;

            // With an empty page the total stays 0 and no item query runs.
            if (result.HasItems())
            {
                // Every row carries the same count, so the first row's value is the total across
                // all pages.
                total = (int)result[0].TotalRecords;
                // Comma-joined integer order numbers of this page only, placed inline in the IN
                // list.
                var nfs = string.Join(",", result.Select(x => x.NumeroOrdem));

                // Reuses condicaoWhere, which refers only to aliases C and ITF, both joined here
                // too, so the items obey the same filters as the headers. The ORDER BY on
                // NumeroOrdem keeps each invoice's items contiguous, which the grouping loop below
                // relies on.
                sql = $@"SELECT C.NumeroOrdem, IT.CodPro CodigoProduto, IT.ItemPedido, IT.ID IdItem 
                        FROM NFSaidaCad N (nolock)
	                        JOIN ControleRoteirizadorNotaFiscal C (nolock) ON C.NumeroOrdem = N.NumOrd
				            JOIN ITNFSaiCad IT (nolock) ON IT.NumOrd = N.NumOrd and C.IdItemNotaFiscal = IT.Id
	                        JOIN ItemCliComplemento I (nolock) ON I.NumPed = N.NumPed and IT.ItemPedido = I.Ritem	               
	                        JOIN ItemFaturado ITF (nolock) ON ITF.Item = IT.ItemPedido 
                            JOIN CARGA CG (nolock) ON CG.NumeroLista = ITF.NumeroLista
                        WHERE N.NumOrd IN ({nfs}) {condicaoWhere}
                        ORDER BY C.NumeroOrdem, IT.ITEM ";

                var queryItemSql = Session.CreateSQLQuery(sql);
                DefinirParametrosFiltro(queryItemSql, parametros);
                var queryItem = queryItemSql.List();

                // Starting at -1 makes the first row always open a new header.
                int numordAnt = -1;
                ControleRoteirizadorNotaFiscalDadosNFContract nf = null;
                foreach (object[] item in queryItem)
                {
                    int numord = (int)item[0];
                    var it = new ControleRoteirizadorNotaFiscalDadosItemNFContract
                    {
                        CodigoProduto = (string)item[1],
                        ItemPedido = (int)item[2],
                        IdItem = (int)item[3]
                    };

                    // Each time the order number changes, this finds the matching header and gives
                    // it a fresh item list; later rows with the same order append to that list.
                    if (numordAnt != numord)
                    {
                        nf = result.FirstOrDefault(x => x.NumeroOrdem == numord);
                        nf.Itens = new List<ControleRoteirizadorNotaFiscalDadosItemNFContract>();
                        numordAnt = numord;
                    }
                    nf.Itens.Add(it);
                }
            }

            return new PageMessage<ControleRoteirizadorNotaFiscalDadosNFContract>(inicioRegistros, parametros.TamanhoPagina, total, result, parametros.NumeroPagina);
        }

        /// <summary>
        /// These conditions must mirror the ones in PorNota that add placeholders, so that every
        /// placeholder in either query gets a value and no unused name is bound. The .Value calls
        /// run only when the comparison with zero is true, which means the nullable holds a value.
        /// </summary>
        private static void DefinirParametrosFiltro(IQuery query, ControleRoteirizadorNotaFiscalPorNotaContract parametros)
        {
            if (parametros.NumeroOrdem > 0)
                query.SetParameter("numeroOrdem", parametros.NumeroOrdem.Value);

            if (parametros.OidStatus > 0)
                query.SetParameter("oidStatus", parametros.OidStatus);

            if (parametros.IDRomaneioRoteirizador > 0)
                query.SetParameter("idRomaneioRoteirizador", parametros.IDRomaneioRoteirizador.Value);
        }
    }
}
