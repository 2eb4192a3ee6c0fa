/*
 * Reads and updates entry invoice items held in ITNFENTCAD, using the NHibernate Session that
 * RepositoryBase supplies. Most reads are native SQL with NOLOCK hints, and AliasToBean maps their
 * result columns onto ItemNotaFiscalEntrada, NotaFiscalEntrada or SaidaLoteProduto by alias. One
 * lookup starts from a single item and returns the ids of sibling items on the same invoice that
 * share its tint. Another loads one item for conference and then, depending on its order number,
 * fills in its invoice list number and lots with follow-up queries. The methods keep no state of
 * their own beyond the shared session.
 */
using System.Collections.Generic;
using GalraRo.Core.Logging;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Transform;
using Newtonsoft.Json;
using Spring.Transaction.Interceptor;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Fiscal
{
    public class ItemNotaFiscalEntradaRepository : RepositoryBase<ItemNotaFiscalEntrada>, IItemNotaFiscalEntradaRepository
    {
        /// <summary>
        /// Returns the ids of the other items on invoice numeroOrdemNota whose tint id matches a
        /// tint of the given item. The given item only qualifies if its invoice TPO starts with '9'
        /// and it has a non-cancelled billing record. The two UNION ALL branches differ in how the
        /// customer item row is reached: through NUMORDRET equal to the invoice order, or with
        /// NUMORDRET = 0 and billing matched by order and item. Neither UNION ALL nor the joins
        /// remove duplicates, so an id can appear more than once.
        /// </summary>
        public IList<int> ObterIdItemCoranteNotaEntrada(int idItemNotaEntrada, int numeroOrdemNota)
        {
            LogHelper.Performance<ItemNotaFiscalEntradaRepository>(
                $"Ficha 402122 ==>Inicio ObterIdItemCoranteNotaEntrada - idItemNotaEntrada={idItemNotaEntrada}",
                true);

            // ITE.ID <> :IdNotaEntrada keeps the given item out of its own result, and items whose
            // product has TIPOCOMPONENTE 'B' are left out. The EXISTS subquery ties each candidate
            // to the given item through NFE1.NUMORD = NFE.NUMORD and an equal IDTINTA.
            var query = @"SELECT ITE.ID
FROM ITNFENTCAD ITE (NOLOCK)
	JOIN NFENTRACAD NFE (NOLOCK) ON NFE.NUMORD = ITE.NUMORD
	JOIN ITNFSAICAD ITS (NOLOCK) ON ITS.NUMORD=ITE.NUMORD AND ITS.ITEM = ITE.ITEM AND ITS.CODPRO = ITE.CODPRO
	JOIN ITEMCLICAD IC (NOLOCK) ON ITS.NUMORD=IC.NUMORDRET AND ITS.ITEMPEDIDO=IC.ITEM
	JOIN ITEMCLICOMPLEMENTO ICC (NOLOCK) ON ICC.RITEM = IC.ITEM
	JOIN COMPLEMENTOPRODUTO PROD (NOLOCK) ON PROD.CODPRO = ITE.CODPRO 
WHERE ITE.ID > 0 AND ITE.ID <> :IdNotaEntrada
AND ITE.Numord = :numeroOrdemNota
AND NFE.Numord = :numeroOrdemNota
AND PROD.TIPOCOMPONENTE <> 'B'
AND ICC.idtinta > 0 
AND EXISTS (SELECT 1
			FROM ITNFENTCAD ITE1 (NOLOCK)
				JOIN NFENTRACAD NFE1  (NOLOCK) ON NFE1.NUMORD = ITE1.NUMORD
				JOIN ITNFSAICAD ITS1 (NOLOCK) ON ITS1.NUMORD=ITE1.NUMORD AND ITS1.ITEM = ITE1.ITEM AND ITS1.CODPRO = ITE1.CODPRO
				JOIN ITEMCLICAD IC1 (NOLOCK) ON ITS1.NUMORD=IC1.NUMORDRET AND ITS1.ITEMPEDIDO=IC1.ITEM
				JOIN ITEMCLICOMPLEMENTO ICC1 (NOLOCK) ON ICC1.RITEM = IC1.ITEM
				JOIN ITEMFATURADO FAT1 ON FAT1.NUMPEDTRANSFERENCIA = IC1.NUMPED
			WHERE ITE1.ID = :IdNotaEntrada
                AND ITE1.Numord = :numeroOrdemNota
                AND NFE1.Numord = :numeroOrdemNota
                AND NFE1.TPO LIKE '9%'
                AND ICC1.idtinta > 0 
                AND FAT1.Cancelado is null
				AND NFE1.NUMORD = NFE.NUMORD
				AND ICC1.IDTINTA =  ICC.IDTINTA -- --- nao pode filtrar--- AND ICC1.NUMPED =  ICC.NUMPED
				)

UNION ALL


SELECT ITE.ID
FROM ITNFENTCAD ITE (NOLOCK)
	JOIN NFENTRACAD NFE (NOLOCK) ON NFE.NUMORD = ITE.NUMORD
	JOIN ITNFSAICAD ITS (NOLOCK) ON ITS.NUMORD=ITE.NUMORD AND ITS.ITEM = ITE.ITEM AND ITS.CODPRO = ITE.CODPRO
	JOIN ITEMCLICAD IC (NOLOCK) ON ITS.ITEMPEDIDO=IC.ITEM
	JOIN ITEMCLICOMPLEMENTO ICC (NOLOCK) ON ICC.RITEM = IC.ITEM
	JOIN COMPLEMENTOPRODUTO PROD (NOLOCK) ON PROD.CODPRO = ITE.CODPRO 
WHERE ITE.ID > 0 
	AND ITE.ID <> :IdNotaEntrada
    AND ITE.Numord = :numeroOrdemNota
    AND NFE.Numord = :numeroOrdemNota
    AND IC.NUMORDRET = 0
    AND ICC.idtinta > 0 
    AND PROD.TIPOCOMPONENTE <> 'B'
    AND EXISTS (
			SELECT 1
			FROM ITNFENTCAD ITE1 (NOLOCK)
				JOIN NFENTRACAD NFE1 (NOLOCK) ON NFE1.NUMORD = ITE1.NUMORD
				JOIN ITNFSAICAD ITS1 (NOLOCK) ON ITS1.NUMORD=ITE1.NUMORD AND ITS1.ITEM = ITE1.ITEM AND ITS1.CODPRO = ITE1.CODPRO
				JOIN ITEMCLICAD IC1 (NOLOCK) ON ITS1.ITEMPEDIDO=IC1.ITEM
				JOIN ITEMCLICOMPLEMENTO ICC1 (NOLOCK) ON ICC1.RITEM = IC1.ITEM
				JOIN ITEMFATURADO FAT1 (NOLOCK) ON FAT1.PEDIDO = IC1.NUMPED AND FAT1.ITEM = IC1.ITEM
			WHERE ITE1.ID = :IdNotaEntrada
                AND ITE1.Numord = :numeroOrdemNota
                AND NFE1.Numord = :numeroOrdemNota
				AND FAT1.CANCELADO IS NULL
                AND NFE1.TPO LIKE '9%'
				AND IC1.NUMORDRET = 0
                AND ICC1.idtinta > 0 
				AND NFE1.NUMORD = NFE.NUMORD
				AND ICC1.IDTINTA =  ICC.IDTINTA -- --- nao pode filtrar--- AND ICC1.NUMPED =  ICC.NUMPED
				)

ORDER BY ITE.ID";

            // Each named parameter is bound once and used at every place it occurs in the query.
            // The result is ordered by ITE.ID and is an empty list when nothing matches.
            var retorno = Session.CreateSQLQuery(query)
                .SetInt32("IdNotaEntrada", idItemNotaEntrada)
                .SetInt32("numeroOrdemNota", numeroOrdemNota)
                .List<int>();

            // The returned id list is serialized to JSON so the log shows exactly what was found.
            LogHelper.Performance<ItemNotaFiscalEntradaRepository>(
                $"Ficha 402122 ==>FIM ObterIdItemCoranteNotaEntrada - idItemNotaEntrada={idItemNotaEntrada} -  ret = {JsonConvert.SerializeObject(retorno)}",
                true);

            return retorno;
        }

        /// <summary>
        /// Loads one item by id together with three computed values. SituacaoNota is the newest
        /// SITNOTA from LogOperacaoEntradaSaida, ordered by DATAHORA. QuantidadeItensConferencia
        /// counts the other items on the same invoice, and QuantidadeConferencia counts
        /// CONFEREPEDIDOITEM rows for the invoice whose ITEM differs from this one. The method
        /// returns null when no row matches, including any id of 0 or below, because the query
        /// filters on IT.ID &gt; 0.
        /// </summary>
        public ItemNotaFiscalEntrada ObterDadosConferenciaEntrada(int idItemNota)
        {
            // FACONV is cast to SQL float, which arrives as a .NET double for the FatorConversao
            // alias.
            var query = @"SELECT IT.ITEM as Codigo, IT.NUMORD as NumeroOrdemNota, IT.NUMPED as NumeroPedidoCompra, IT.FILIAL as CodigoFilial, IT.CODPRO as CodProduto, IT.FILIAL as CodigoFilial, IT.QUANT as Quantidade, IT.ID as Id, cast( IT.FACONV as float  ) FatorConversao
                        , (SELECT TOP 1 SITNOTA FROM LogOperacaoEntradaSaida (NOLOCK) L WHERE L.NUMORD = IT.NUMORD ORDER BY DATAHORA DESC ) SituacaoNota
	                    , (SELECT COUNT(1) FROM ITNFENTCAD ITENS (NOLOCK) WHERE ITENS.NUMORD = IT.NUMORD AND ITENS.ID <> IT.ID) QuantidadeItensConferencia
	                    , (SELECT COUNT(1) FROM CONFEREPEDIDOITEM CONF (NOLOCK) WHERE CONF.NUMORD = IT.NUMORD AND IT.ITEM <> CONF.ITEM ) QuantidadeConferencia
                FROM ITNFENTCAD IT (NOLOCK)
                WHERE IT.ID > 0 AND IT.ID = :IdItemNota";

            var itemNotaFiscal = Session.CreateSQLQuery(query)
                .SetInt32("IdItemNota", idItemNota)
                .SetResultTransformer(Transformers.AliasToBean(typeof(ItemNotaFiscalEntrada)))
                .UniqueResult<ItemNotaFiscalEntrada>();

            // The invoice and lots are loaded only when the item exists and its order number is
            // above 7. For example, with NumeroOrdemNota 7 the item comes back with NotaFiscal and
            // Lotes left as the first query set them.
            if (itemNotaFiscal != null && itemNotaFiscal.NumeroOrdemNota > 7 && itemNotaFiscal.NumeroOrdemNota != 7)
            {
                // Only NumeroListaConferencia is selected, so the other NotaFiscalEntrada
                // properties keep their defaults. UniqueResult yields null when the invoice has no
                // COMPLEMENTONFENTRA row.
                var queryComplemento = @"SELECT C.NUMEROLISTACONFERENCIA as NumeroListaConferencia FROM COMPLEMENTONFENTRA C  (NOLOCK) WHERE C.NUMORD = :NumeroOrdemNota";

                var notaFiscalEntrada = Session.CreateSQLQuery(queryComplemento)
                    .SetInt32("NumeroOrdemNota", itemNotaFiscal.NumeroOrdemNota)
                    .SetResultTransformer(Transformers.AliasToBean(typeof(NotaFiscalEntrada)))
                    .UniqueResult<NotaFiscalEntrada>();

                itemNotaFiscal.NotaFiscal = notaFiscalEntrada;


                // Lots come from SAIDALOTE rows for the same order number whose RITEM equals the
                // item's Codigo, which is bound as a string.
                var queryLote = @"SELECT L.LOTEINTERNO AS LoteInterno, L.CODPRO AS CodigoProduto, L.FILIAL AS CodigoFilial, L.QUANT AS Quantidade
                    FROM SAIDALOTE L  (NOLOCK)
                    WHERE L.NUMORD = :NumeroOrdemNota AND L.RITEM = :CodigoItem";

                var lotes = Session.CreateSQLQuery(queryLote)
                   .SetInt32("NumeroOrdemNota", itemNotaFiscal.NumeroOrdemNota)
                   .SetString("CodigoItem", itemNotaFiscal.Codigo)
                   .SetResultTransformer(Transformers.AliasToBean(typeof(SaidaLoteProduto)))
                   .List<SaidaLoteProduto>();

                // Lotes becomes an empty list when no lot rows match.
                itemNotaFiscal.Lotes = lotes;
            }

            return itemNotaFiscal;
        }

        /// <summary>
        /// Fetches the entity by Id under a read-uncommitted transaction; SingleOrDefault returns
        /// null when no row has that id.
        /// </summary>
        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public ItemNotaFiscalEntrada ObterPeloId(int id)
        {
            var itemNotaSaida = Session.QueryOver<ItemNotaFiscalEntrada>()
                                      .Where(x => x.Id == id)
                                      .SingleOrDefault();

            return itemNotaSaida;
        }

        /// <summary>
        /// Writes atualizaEstoque into ATUAITEM of the ITNFENTCAD row whose ID equals idItemPedido.
        /// The method returns true whether or not any row changed, so an unknown id still yields
        /// true, while a database error surfaces as an exception.
        /// </summary>
        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public bool AtualizarCampoAtualizaEstoque(int idItemPedido, int atualizaEstoque)
        {
            var update = System.Diagnostics.Stopwatch.StartNew();
            // UniqueResult is what sends the UPDATE to the database; its return value is not
            // inspected.
            var atualizar = Session.CreateSQLQuery("Update itNFentCad Set ATUAITEM = :atualizaEstoque where ID =:idItemPedido")
                 .SetInt32("idItemPedido", idItemPedido)
                 .SetInt32("atualizaEstoque", atualizaEstoque)
                 .UniqueResult();


            // The stopwatch started before the update gives the elapsed seconds written to the
            // performance log.
            LogHelper.Performance<ItemNotaFiscalEntradaRepository>($"MANUT-559 ==> Metodo AtualizarCampoAtualizaEstoque idItemPedido={idItemPedido} - tempo={update.Elapsed.TotalSeconds}", true);

            return true;
        }

    }
}
