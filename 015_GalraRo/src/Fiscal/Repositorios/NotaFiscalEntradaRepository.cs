/*
 * Reads and updates entry invoices (notas fiscais de entrada) through one NHibernate session,
 * using raw SQL for most reads and writes and QueryOver for entity loads. It finds the entry note
 * that returns goods from a sales order, checks whether a note has been fully checked by comparing
 * item and lot quantities with the conference records, and stamps a note with a conference list
 * number or a confirmed flag. It also pages entry notes for an integration service:
 * ListarNotaComIntegracao loads the page and its items, then calls
 * PreencherPedidosVendaRelacionadosNotaIntegracao, which relies on
 * ObterRelacionamentosNotaOrdemCompra to link note items to purchase and sales orders. Most
 * methods carry read-uncommitted transaction attributes and read with NOLOCK, so they can see rows
 * that other transactions have not yet committed. SaveOrUpdate needs the note's order number to be
 * assigned before it is called.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Data;
using GalraRo.Data.NHibernate.Transform;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;
using GalraRo.Entidades.Cliente;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Venda;
using GalraRo.Fiscal.Contratos.NotaFiscal;
using GalraRo.Fiscal.Contratos.NotaFiscal.Entrada;
using GalraRo.Integracao.Contratos;
using GalraRo.Repositorios.Fiscal.NotaFiscal.Entrada;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Spring.Data;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Criterion.Lambda;
using NHibernate.Transform;
using Spring.Transaction.Interceptor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace GalraRo.Fiscal.Repositorios
{
    /// <summary>
    /// Repository for NotaFiscalEntrada built on the generic note repository; every query goes
    /// through base.Session, so all calls made within one transaction share the same session cache
    /// and pending changes.
    /// </summary>
    public class NotaFiscalEntradaRepository : NotaFiscalRepository<NotaFiscalEntrada>, INotaFiscalEntradaRepository
    {
        /// <summary>
        /// Works in two steps: a raw query finds one uncancelled entry note whose items return
        /// items of the order's outgoing notes and builds the outgoing note label, then a second
        /// query loads that entry note's details and adds readable type and NF-e status texts;
        /// returns null, not an empty list, when nothing is found.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<NotaFiscalDevolucaoPedidoContract> ListarNotaFiscalDevolucaoPedido(Int32 numeroPedido)
        {
            #region Devolução Nota Saida
            //Como um item pode ter mais de uma nota de retorno, apenas obtém o primeiro item porém com numord maior que zero pois já teve casos que há o item porém sem a nota de retorno (NumOrdDev = 0)
            String sqlDevolucao = @"SELECT TOP 1 NFEC.NumOrd, NFS.FILIAL, NFS.NUMNOTA, NFS.SERIE
                    FROM ItemCliCad ITCC (NOLOCK) 
                        JOIN ItNfSaiCad INSC (NOLOCK) on INSC.ItemPedido = ITCC.Item
                        JOIN ItNfEntCad INEC (NOLOCK) on INEC.NumOrdDev = INSC.NumOrd and INEC.ItemDev = INSC.Item
                        JOIN NFEntraCad NFEC (NOLOCK) on NFEC.NumOrd = INEC.NumOrd
                        JOIN NfSaidaCad NFS (NOLOCK) on NFS.NumOrd = INSC.NumOrd
                    WHERE NFEC.DtCancel is null and ITCC.NumPed = :numeroPedido
                    GROUP BY NFEC.NumOrd, NFEC.DtCancel, NFEC.NumNota, ITCC.NumPed, NFS.FILIAL, NFS.NUMNOTA, NFS.SERIE";

            // The SQL grouping plus TOP 1 keeps a single row per call, so an order with several
            // return notes yields only one of them.
            IQuery queryDevolucao = base.Session.CreateSQLQuery(sqlDevolucao);
            queryDevolucao.SetInt32("numeroPedido", numeroPedido);
            IList arrayDevolucao = queryDevolucao.List();

            // Callers must handle a null result here and at the numord guard below, while a note
            // found by numord but lost to the inner joins of the detail query gives an empty list
            // instead.
            if (arrayDevolucao == null || arrayDevolucao.Count <= 0)
                return null;

            object[] devolucao = (object[])arrayDevolucao[0];
            // Column 0 is NFEC.NumOrd; the unboxing cast to int works only if the driver returns
            // it as Int32.
            int numord = (int)((object[])arrayDevolucao[0])[0];
            // Label is filial/number-series with only the number trimmed, e.g. FILIAL "01",
            // NUMNOTA " 123 ", SERIE "1" gives "01/123-1".
            string notaFiscalSaidaDescricao = ((object[])arrayDevolucao[0])[1].ToString() + "/" + ((object[])arrayDevolucao[0])[2].ToString().Trim() + "-" + ((object[])arrayDevolucao[0])[3].ToString();
            #endregion

            #region Devolução Nota Entrada
            // Order numbers of zero or below, and the value 7, are rejected here the same way
            // VerificarNotaTotalmenteConferida and GravarComoConfirmada reject them.
            if (numord <= 0 || numord == 7)
                return null;

            // Inner joins to COMPLEMENTONFENTRA and filialcad drop a note that lacks either row;
            // the TPO and person joins are left joins, and ISNULL turns a missing TPO description
            // into a single space.
            String sql = @"select nf.Numord Codigo, f.filial +'-'+f.nome AS DescricaoFilial, nf.numnota as Numero, nf.serie as Serie, isnull(t.HIERARQUIAMASCARA+' - '+t.NOME, ' ' ) as DescricaoTpo, 
                            cast(nf.valcontab as float) as ValorTotal, nf.dtemis as DataEmissao, nf.dtcheg as DataChegada, nf.dtcancel as DataCancelamento, cast(nf.valfrete as float) as ValorFrete, cast(nf.desconto as float) as ValorDesconto, 
                            cli.NOME as NomeCliente, cli.IDENTIFICADOR as CpfCnpj, nfcompl.CHAVEDEACESSONFE as ChaveNFe, nfcompl.SITUACAONFE as SituacaoNFe, nf.ESPDOC as TipoNF, nf.obs as ObservacaoNFEntrada, cast(nf.despincl as float) as ValorDespesaInclusa, nf.ATUALIZ Confirmada
                        from NFEntraCad nf (NOLOCK) 
	                        join COMPLEMENTONFENTRA nfcompl (NOLOCK) on nfcompl.numord = nf.numord
	                        join filialcad f (NOLOCK) on nf.filial = f.filial 
	                        left join tpo_r t (NOLOCK) on nf.tpo = t.HIERARQUIANUMERO
	                        left join pessoa_r cli (NOLOCK) on cli.oid = nf.codfor
                        where nf.numord = :numOrd";

            IQuery query = base.Session.CreateSQLQuery(sql);
            query.SetInt32("numOrd", numord);
            // AliasToBean fills the contract by matching each column alias to a property name, so
            // renaming an alias or property breaks the mapping.
            query.SetResultTransformer(Transformers.AliasToBean(typeof(NotaFiscalDevolucaoPedidoContract)));

            IList<NotaFiscalDevolucaoPedidoContract> notasFiscais = query.List<NotaFiscalDevolucaoPedidoContract>();
            foreach (NotaFiscalDevolucaoPedidoContract notaFiscal in notasFiscais)
            {
                // Every returned row gets the same outgoing note label computed from the first
                // query.
                notaFiscal.NotaFiscalSaidaDescricao = notaFiscalSaidaDescricao;
                
                #region Tipo da nota fiscal
                // TipoNF is trimmed before comparing since the column may be padded; values other
                // than "NF" and "CFCF" leave TipoNFDescricao unset, and a null TipoNF would throw
                // on Trim.
                if (notaFiscal.TipoNF.Trim() == "NF")
                {
                    notaFiscal.TipoNFDescricao = "Nota Fiscal";
                }
                else if (notaFiscal.TipoNF.Trim() == "CFCF")
                {
                    notaFiscal.TipoNFDescricao = "Cupom Fiscal";
                }
                #endregion

                #region Situação da nota fiscal eletrônica
                // Maps the one-letter or one-digit status code (plus the two-character "99") to a
                // text, e.g. "R" becomes "Envio-Processado Com Sucesso"; Trim is applied first, so
                // SituacaoNFe must not be null.
                switch (notaFiscal.SituacaoNFe.Trim())
                {
                    case "A":
                        notaFiscal.SituacaoNFeDescricao = "Envio-Falha de Comunicação";
                        break;
                    case "J":
                        notaFiscal.SituacaoNFeDescricao = "Cancelamento-Falha de Comunicação";
                        break;
                    case "L":
                        notaFiscal.SituacaoNFeDescricao = "Inutilização-Falha de Comunicação";
                        break;
                    case "H":
                        notaFiscal.SituacaoNFeDescricao = "Contingência-Aguardando Envio";
                        break;
                    case "C":
                        notaFiscal.SituacaoNFeDescricao = "Envio-Sem Retorno";
                        break;
                    case "K":
                        notaFiscal.SituacaoNFeDescricao = "Cancelamento-Sem Retorno";
                        break;
                    case "M":
                        notaFiscal.SituacaoNFeDescricao = "Inutilização-Sem Retorno";
                        break;
                    case "E":
                        notaFiscal.SituacaoNFeDescricao = "Contingência-Sem Retorno";
                        break;
                    case "B":
                        notaFiscal.SituacaoNFeDescricao = "Envio-Com Rejeição";
                        break;
                    case "P":
                        notaFiscal.SituacaoNFeDescricao = "Cancelamento-Com Rejeição por Inconsistência";
                        break;
                    case "N":
                        notaFiscal.SituacaoNFeDescricao = "Cancelamento-Com Rejeição por Nota Inexistente";
                        break;
                    case "Q":
                        notaFiscal.SituacaoNFeDescricao = "Inutilização-Com Rejeição";
                        break;
                    case "G":
                        notaFiscal.SituacaoNFeDescricao = "Contingência-Com Rejeição";
                        break;
                    case "1":
                        notaFiscal.SituacaoNFeDescricao = "Envio-Aguardando Envio para SEFAZ";
                        break;
                    case "4":
                        notaFiscal.SituacaoNFeDescricao = "Cancelamento-Aguardando Envio para SEFAZ";
                        break;
                    case "3":
                        notaFiscal.SituacaoNFeDescricao = "Inutilização-Aguardando Envio para SEFAZ";
                        break;
                    case "5":
                        notaFiscal.SituacaoNFeDescricao = "Contingênca-Aguardando Envio para SEFAZ";
                        break;
                    case "6":
                        notaFiscal.SituacaoNFeDescricao = "Envio-Aguardando Processamento Retaguarda";
                        break;
                    case "8":
                        notaFiscal.SituacaoNFeDescricao = "Cancelamento-Aguardando Processamento Retaguarda";
                        break;
                    case "7":
                        notaFiscal.SituacaoNFeDescricao = "Inutilização-Aguardando Processamento Retaguarda";
                        break;
                    case "9":
                        notaFiscal.SituacaoNFeDescricao = "Contingência-Aguardando Processamento Retaguarda";
                        break;
                    case "2":
                        notaFiscal.SituacaoNFeDescricao = "Envio-Em Processamento na SEFAZ";
                        break;
                    case "X":
                        notaFiscal.SituacaoNFeDescricao = "Cancelamento-Em Processamento na SEFAZ";
                        break;
                    case "Y":
                        notaFiscal.SituacaoNFeDescricao = "Inutilização-Em Processamento na SEFAZ";
                        break;
                    case "Z":
                        notaFiscal.SituacaoNFeDescricao = "Contingência-Em Processamento na SEFAZ";
                        break;
                    case "R":
                        notaFiscal.SituacaoNFeDescricao = "Envio-Processado Com Sucesso";
                        break;
                    case "T":
                        notaFiscal.SituacaoNFeDescricao = "Inutilização-Processado Com Sucesso";
                        break;
                    case "V":
                        notaFiscal.SituacaoNFeDescricao = "Contingência-Processado Com Sucesso";
                        break;
                    case "U":
                        notaFiscal.SituacaoNFeDescricao = "Contingência-Aguardando Envio para SEFAZ [ DPEC ]";
                        break;
                    case "O":
                        notaFiscal.SituacaoNFeDescricao = "Contingência-Em Processamento na SEFAZ [ DPEC ]";
                        break;
                    // The only two-character code; it can match only because Trim strips padding
                    // around it.
                    case "99":
                        notaFiscal.SituacaoNFeDescricao = "Denegada-Aguardando denegação da nota fiscal";
                        break;
                    case "D":
                        notaFiscal.SituacaoNFeDescricao = "Denegação-Processado Com Sucesso";
                        break;
                    case "S":
                        notaFiscal.SituacaoNFeDescricao = "Cancelamento-Processado Com Sucesso";
                        break;
                    // Any code not listed, including an empty string, falls back to this text
                    // instead of failing.
                    default:
                        notaFiscal.SituacaoNFeDescricao = "Sem situação de nota fiscal eletrônica";
                        break;
                }
                #endregion
            }

            return notasFiscais;
            #endregion
        }

        /// <summary>
        /// Entity-based variant: walks entry note, its items, the outgoing note each item returns,
        /// and that note's order, filtering on the order number; unlike
        /// ListarNotaFiscalDevolucaoPedido it throws RegisterNotFoundException when nothing
        /// matches.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public IList<NotaFiscalEntrada> ListarNotasDevolucaoPedido(Int32 numeroPedido)
        {
            // These null locals serve only as alias targets inside the QueryOver lambdas; they are
            // never read as values.
            NotaFiscalEntrada notaFiscalEntradaAlias = null;
            ItemNotaFiscalEntrada itemNotaFiscalEntradaAlias = null;
            NotaFiscalSaida notaFiscalSaidaAlias = null;
            Entidades.Cliente.Cliente clienteAlias = null;
            Pedido pedidoAlias = null;

            // All joins are inner joins, so a note without a client, or whose items do not point
            // at a returned outgoing note with an order, is excluded.
            var detachedCriteria = base.Session.QueryOver(() => notaFiscalEntradaAlias)
                                            .JoinAlias(() => notaFiscalEntradaAlias.Itens, () => itemNotaFiscalEntradaAlias)
                                            .JoinAlias(() => itemNotaFiscalEntradaAlias.NotaDevolvida, () => notaFiscalSaidaAlias)
                                            .JoinAlias(() => notaFiscalSaidaAlias.Pedido, () => pedidoAlias)
                                            .JoinAlias(() => notaFiscalEntradaAlias.Cliente, () => clienteAlias)
                                            .Where(() => pedidoAlias.Numero == numeroPedido)
                                            .TransformUsing(new DistinctRootEntityResultTransformer());

            IList<NotaFiscalEntrada> notasFiscaisEntradaList = detachedCriteria.List();

            if (notasFiscaisEntradaList == null || !notasFiscaisEntradaList.Any())
                throw new RegisterNotFoundException();

            return notasFiscaisEntradaList;
        }

        /// <summary>
        /// Returns true only when every item of the note has conference quantities that match its
        /// received minus returned quantity and every lot row matches its conferred lot total; a
        /// missing or surplus set of conference records throws instead of returning false.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        //Ticket: 5322247
        public Boolean VerificarNotaTotalmenteConferida(Int32 numeroOrdemNota)
        {
            LogHelper.Performance<NotaFiscalEntradaRepository>($"MANUT-559 ==> INICIO VerificarNotaTotalmenteConferida - numeroOrdemNota={numeroOrdemNota}", true);
            // The second Where makes numbers zero or below and 7 match nothing, which then raises
            // the exception below instead of returning a result.
            IList<ItemNotaFiscalEntrada> itensDaNota = base.Session.QueryOver<ItemNotaFiscalEntrada>()
                .Where(x => x.NumeroOrdemNota == numeroOrdemNota)
                .Where(x => x.NumeroOrdemNota > 0 && x.NumeroOrdemNota != 7)
                .ReadOnly()
                .List();

            LogHelper.Performance<NotaFiscalEntradaRepository>($"MANUT-559 ==> VerificarNotaTotalmenteConferida - Quant itens={itensDaNota.Count}", true);
            if (itensDaNota == null || itensDaNota.Count == 0)
                throw new DomainLayerException("VerificarNotaTotalmenteConferida - Não foi encontrado nenhum ItemNotaFiscalEntrada[numord:" + numeroOrdemNota.ToString() + "]");
            

            // Conference rows for the same note order number; they are matched to items in memory
            // by item and product code.
            IList<ConferePedidoItem> confereItens = base.Session.QueryOver<ConferePedidoItem>()
                .Where(x => x.NumeroOrdemNota == numeroOrdemNota)
                .ReadOnly()
                .List();

            LogHelper.Performance<NotaFiscalEntradaRepository>($"MANUT-559 ==> VerificarNotaTotalmenteConferida - Quant confereItens={confereItens.Count}", true);
            // Fewer conference rows than items is allowed because items with returns may be
            // skipped below, but more rows than items is treated as an error.
            if (itensDaNota.Count < confereItens.Count)
                throw new DomainLayerException("VerificarNotaTotalmenteConferida - quantidade de registros na conferePedidoItem é maior que quantidade de itens do nota [" + numeroOrdemNota.ToString() + "]");

            // Once any item shows a returned quantity this flag stays true for all later items, so
            // a later item without a conference row is accepted, while one processed before the
            // first returning item makes the method return false.
            Boolean temDevolucao = false;
            foreach (ItemNotaFiscalEntrada item in itensDaNota)
            {
                decimal quantDevolvidaNaPrimeiraUnidad = item.ObterQuantidadeDevolvidaNaPrimeiraUnidade();
                if (!temDevolucao && quantDevolvidaNaPrimeiraUnidad > decimal.Zero)
                    temDevolucao = true;

                // If several conference rows share the item and product codes, only the first is
                // compared.
                ConferePedidoItem conferePedidoItem = confereItens.Where(x => x.CodigoItem == item.Codigo && x.CodigoProduto == item.CodProduto).FirstOrDefault();
                if (conferePedidoItem == null && !temDevolucao)
                {
                    LogHelper.Performance<NotaFiscalEntradaRepository>($"MANUT-559 ==> VerificarNotaTotalmenteConferida - retornou conferePedidoItem == null && !temDevolucao", true);
                    return false;
                }

                // Expected conferred quantity is received minus returned in the first unit: 10
                // received and 2 returned needs a conference quantity of 8;
                // QuantidadeConferida.Value throws if that field is null.
                if(conferePedidoItem != null && (item.QuantidadeNaPrimeiraUnidade - quantDevolvidaNaPrimeiraUnidad) != (decimal)conferePedidoItem.QuantidadeConferida.Value)
                {
                    LogHelper.Performance<NotaFiscalEntradaRepository>($"MANUT-559 ==> VerificarNotaTotalmenteConferida - retorno2  item.QuantidadeNaPrimeiraUnidade={item.QuantidadeNaPrimeiraUnidade} -- quantDevolvidaNaPrimeiraUnidad={quantDevolvidaNaPrimeiraUnidad} - conferePedidoItem.QuantidadeConferida={conferePedidoItem.QuantidadeConferida} ", true);
                    return false;
                }

                // Lot output rows for this note, filial and item; an item with no lot rows skips
                // the lot check entirely.
                IList<SaidaLoteProduto> loteItems = base.Session.QueryOver<SaidaLoteProduto>()
                                                          .Where(x => x.NumeroOrdem == numeroOrdemNota)
                                                          .Where(x => x.Filial == item.Filial)
                                                          .Where(x => x.CodigoItem == item.Codigo)
                                                          .ReadOnly()
                                                          .List();

                foreach (SaidaLoteProduto saidaLote in loteItems)
                {
                    ConferePedidoItemLote confereAlias = null;
                    // Sums conferred lot quantities across all conference lot rows of the lot's
                    // note, product and internal lot code.
                    double totalConferidoLote = base.Session.QueryOver(() => confereAlias)
                        .Where(() => confereAlias.NumeroOrdemNota == saidaLote.NotaFiscalEntrada.Codigo)
                        .Where(() => confereAlias.CodigoProduto == saidaLote.CodigoProduto)
                        .Where(() => confereAlias.Lote == saidaLote.LoteInterno)
                        .Select(Projections.Sum(() => confereAlias.QuantidadeConferida))
                            .ReadOnly()
                            .SingleOrDefault<double>();

                    // Returned lot quantity stays zero unless some item so far had a return, which
                    // avoids the extra SQL per lot otherwise.
                    decimal quantDevolidoLote = default(decimal);
                    if (temDevolucao)
                    {
                        // Sums lot quantities leaving the same filial and internal lot on
                        // uncancelled outgoing notes whose items return this entry note's item and
                        // that have a matching lot row on the entry side.
                        quantDevolidoLote = Session.CreateSQLQuery(@"SELECT SUM(SL.QUANT) QUANT FROM SAIDALOTE SL (NOLOCK) 
                        WHERE SL.NUMORD > 0 AND sl.Filial = :filial and sl.loteinterno = :loteinterno
                        AND EXISTS(
                            SELECT 1 FROM ITNFSAICAD ISAI (NOLOCK) 
                                JOIN NFSAIDACAD NFS (NOLOCK) ON NFS.NUMORD = ISAI.NUMORD
                                JOIN SAIDALOTE SLENT (NOLOCK) ON SLENT.NUMORD = ISAI.NUMORDDEV AND SLENT.RITEM = ISAI.ITEMDEV AND SLENT.FILIAL = ISAI.FILIAL AND SLENT.LOTEINTERNO = SL.LOTEINTERNO
                            WHERE NFS.DTCANCEL IS NULL
                               AND ISAI.NUMORD = SL.NUMORD AND ISAI.ITEM = SL.RITEM AND ISAI.FILIAL = SL.FILIAL
                               AND ISAI.NUMORDDEV = :numeroOrdemEntrada
                               AND ISAI.ITEMDEV = :itemNota )")
                        .SetInt32("numeroOrdemEntrada", numeroOrdemNota)
                        .SetString("filial", saidaLote.CodigoFilial)
                        .SetString("loteinterno", saidaLote.LoteInterno)
                        .SetString("itemNota", saidaLote.CodigoItem)
                        .UniqueResult<decimal>();
                    }
                      
                    LogHelper.Performance<NotaFiscalEntradaRepository>($"MANUT-559 ==> VerificarNotaTotalmenteConferida - 3  saidaLote.Quantidade={saidaLote.Quantidade} -- quantDevolidoLote={quantDevolidoLote} - totalConferidoLote={totalConferidoLote} ", true);
                    // Lot check adds the returned quantity: a lot row of 6 with 2 returned needs 8
                    // conferred; any mismatch ends the check with false.
                    if ((saidaLote.Quantidade + quantDevolidoLote) != (decimal)totalConferidoLote)
                        return false;
                }
            }
            
            // Reached only after every item and every lot row passed.
            return true;
        }

        /// <summary>
        /// Stores the conference list number on the note's complement row only when none is set yet
        /// (null or zero or below), so the first assignment wins and later calls leave it
        /// unchanged; the stopwatch feeds only the timing log.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public void AtualizarNumeroListaConferencia(int numeroOrdemNota, int numeroListaConferencia)
        {
            LogHelper.Performance<NotaFiscalEntradaRepository>($"MANUT-559 ==> Metodo AtualizarNumeroListaConferencia Inicio", true);
            Stopwatch stopwatch = Stopwatch.StartNew();
            LogHelper.Performance<NotaFiscalEntradaRepository>($"MANUT-559 ==> metodo AtualizarNumeroListaConferencia - BuscotuNotaEntrada - {stopwatch.Elapsed.TotalSeconds}", true);
            double bucaNotaEntrada = stopwatch.Elapsed.TotalSeconds;


            // The affected row count is not checked; it is zero when the note is missing, the
            // number is already set, or numeroOrdemNota is zero or below.
            Int32 resultRawSql = (Int32)base.Session.CreateSQLQuery(@"UPDATE COMPLEMENTONFENTRA set NUMEROLISTACONFERENCIA = :numeroListaConferencia WHERE NUMORD > 0 and NUMORD = :numeroOrdemNota and ( NumeroListaConferencia IS NULL OR NumeroListaConferencia <= 0 ) ")
               .SetInt32("numeroOrdemNota", numeroOrdemNota)
               .SetInt32("numeroListaConferencia", numeroListaConferencia)
               .ExecuteUpdate();

            // Flush pushes any other pending changes in the shared session to the database within
            // the same transaction.
            base.Session.Flush();

            stopwatch.Stop();
            LogHelper.Performance<NotaFiscalEntradaRepository>($"MANUT-559 ==> metodo AtualizarNumeroListaConferencia - FIM={stopwatch.Elapsed.TotalSeconds}", true);
        }

        /// <summary>
        /// Sets the confirmed flag ATUALIZ to 1, the flag ListarNotaComIntegracao requires when no
        /// integration id is given; the guard skips zero or below and 7, and the WHERE makes
        /// repeated calls change nothing.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public void GravarComoConfirmada(Int32 numeroOrdemNota)
        {
            if (numeroOrdemNota <= 0 || numeroOrdemNota == 7)
                return;
                
            Int32 resultRawSql = (Int32)base.Session.CreateSQLQuery("Update nfentracad set atualiz = 1 WHERE atualiz != 1 and NUMORD = :numeroOrdemNota")
               .SetInt32("numeroOrdemNota", numeroOrdemNota)
               .ExecuteUpdate();
            
            base.Session.Flush();
        }

        /// <summary>
        /// Returns an outgoing note referenced as the returned note by an item of the given entry
        /// note, or null when no item has one.
        /// </summary>
        public NotaFiscalSaida ObterNotaDevolucaoPrimeiroItem(int codigoNotaFiscalEntrada)
        {
            ItemNotaFiscalEntrada itemNotaFiscalEntradaAlias = null;
            NotaFiscalSaida notaFiscalSaidaAlias = null;

            // The subquery matches any item of the entry note that points to this outgoing
            // invoice. Take(1) limits both the subquery and the outer result to one row.
            NotaFiscalSaida notaFiscalSaida = base.Session.QueryOver(() => notaFiscalSaidaAlias)
                .WithSubquery.WhereExists(QueryOver.Of<ItemNotaFiscalEntrada>(() => itemNotaFiscalEntradaAlias)
                                            .Where(() => itemNotaFiscalEntradaAlias.NotaDevolvida.Codigo == notaFiscalSaidaAlias.Codigo)
                                            .Where(() => itemNotaFiscalEntradaAlias.NotaFiscal.Codigo == codigoNotaFiscalEntrada)
                                            .Select(Projections.Property(() => itemNotaFiscalEntradaAlias.Codigo))
                                            .Take(1))
              .Take(1)
              .SingleOrDefault();

            return notaFiscalSaida;
        }

        //28/06/2017: Ticket: 1066957 - Colocando em operação o serviço de integração de notas fiscais de entrada
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<NotaFiscalEntradaIntegracaoContract> ListarNotaComIntegracao(FiltroNotaFiscalEntradaIntegracaoContract filtros)
        {
            // Supplier and client fields both come from the same person row FO, so
            // CnpjCpfFornecedor and CpfCnpjCliente always hold the same value.
            var sql = @"WITH paginacao AS (SELECT ROW_NUMBER() OVER ( order by NF.DTCHEG ) as 'RowNumber',  

                    NF.NUMORD AS Codigo, NF.NUMNOTA AS Numero, NF.SERIE AS Serie, NF.TPO AS Tpo, NF.DTCHEG AS DataChegada, 
                    NF.VALCONTAB AS ValorTotal, FI.OID AS OidFilial, 
                    FO.IDENTIFICADOR AS CnpjCpfFornecedor, FO.RAZAOSOCIAL RazaoSocialFornecedor, 
                    FO.IDENTIFICADOR AS CpfCnpjCliente, FO.NOME AS NomeCliente, 
                    CNF.CHAVEDEACESSONFE AS ChaveNFe, NF.MODELONF AS Modelo, 
                    ISNULL(DEP.DEPOSITO,'') AS CodigoDeposito, CFO as CFOP
                FROM NFENTRACAD NF (NOLOCK)
                    JOIN FILIALCAD FI (NOLOCK) ON FI.FILIAL = NF.FILIAL
                    LEFT JOIN COMPLEMENTONFENTRA CNF (NOLOCK) ON CNF.NUMORD = NF.NUMORD 
                    LEFT JOIN PESSOA_R FO (NOLOCK) ON FO.OID = NF.CODFOR
                    LEFT JOIN DEPFECHCAD DEP (NOLOCK) ON DEP.DEPOSITO = NF.FILTRANSF";

            // The control table is left joined by the note number cast to text; the COALESCE
            // checks let notes with no control row through, since null columns fall back to the
            // value they are compared with.
            if (filtros.OidIntegracao != null)
            {
                sql += @"
                    LEFT JOIN CONTROLEINTEGRACAO CI (NOLOCK) ON CI.CHAVEPRIMARIA = CAST(NF.NUMORD AS VARCHAR) AND COALESCE(CI.OIDINTEGRACAO, :oidIntegracao) = :oidIntegracao AND COALESCE(CI.OIDOPERACAO, 38616) = 38616 ";

                //06/10/2017 - Ticket: 1407735 - Incluir condição na Base de Produção para não sincronizar as NF de entrada de 'Aguardando Lançamento de Lote' e nem 'Aguardando Aprovação da Nota Fiscal Eletrônica'.
                sql += @"
                WHERE NF.NUMORD > 0  ";

                // This integration id adds a status default, a SITLOTE rule that depends on
                // ConsiderarNFAgLancamentoLote, a requirement that the filial have a given
                // additional data record, and a requirement that the most recent operation log
                // entry for the note has SITNOTA '1'.
                if (filtros.OidIntegracao == 38604/*D1*/)
                    sql += $@"
                    AND COALESCE(CI.OIDSTATUS, 38618) = 38618
                    {(filtros.ConsiderarNFAgLancamentoLote ? "AND LEFT(NF.TPO,1) IN ('1','7') AND (COALESCE(NF.SITLOTE, 1) = 1 OR COALESCE(NF.SITLOTE, 0) = 0)" : "AND (COALESCE(NF.SITLOTE, 4) = 4 OR COALESCE(NF.SITLOTE, 0) = 0)")} 
                    AND (ISNULL((SELECT 1 FROM ADITIVO A (NOLOCK) JOIN DADOADICIONAL D (NOLOCK) ON A.RDEFINICAO = D.OID AND D.RTIPO = 38588 WHERE A.RITEM = FI.OID),0)) = 1
                    AND CASE WHEN ((SELECT TOP 1 ISNULL(L.SITNOTA, '') FROM LOGOPERACAOENTRADASAIDA L (NOLOCK) WHERE L.NUMORD = NF.NUMORD ORDER BY L.DATAHORA DESC) = '1') THEN 1 ELSE 0 END = 1
                    ";
            }
            else
                sql += @"
                WHERE NF.NUMORD > 0 
                    AND NF.ATUALIZ = 1";

            // Both bounds are bound as the date part only, so DataFinal means midnight of that day
            // and an arrival stored with a later time on that day is outside the range.
            if (filtros.DataInicial != null)
                sql += " AND NF.DTCHEG >= :dataInicial";

            if (filtros.DataFinal != null)
                sql += " AND NF.DTCHEG <= :dataFinal";


            // Page n of size s covers RowNumber s*n-s+1 to s*n, e.g. size 50 page 3 gives rows 101
            // to 150; TotalRecords repeats the full count on every row.
            sql += @")

                SELECT (SELECT COUNT(1) FROM Paginacao) TotalRecords,* FROM Paginacao  
                    WHERE RowNumber BETWEEN ((:tamanhoPagina * :numeroPagina)-:tamanhoPagina+1) AND (:tamanhoPagina * :numeroPagina)  
                ORDER BY RowNumber ";


            var query = Session.CreateSQLQuery(sql);

            query.SetInt64("numeroPagina", filtros.NumeroPagina);
            query.SetInt64("tamanhoPagina", filtros.TamanhoPagina);

            if (filtros.OidIntegracao != null)
                query.SetInt64("oidIntegracao", filtros.OidIntegracao.Value);

            if (filtros.DataInicial != null)
                query.SetDateTime("dataInicial", filtros.DataInicial.Value.Date);

            if (filtros.DataFinal != null)
                query.SetDateTime("dataFinal", filtros.DataFinal.Value.Date);

            query.SetResultTransformer(Transformers.AliasToBean(typeof(NotaFiscalEntradaIntegracaoContract)));

            var notas = query.List<NotaFiscalEntradaIntegracaoContract>();
            // Items for all notes on the page are fetched at once and grouped in memory, instead
            // of one query per note.
            var numords = notas.Select(x => x.Codigo).ToArray();
            ItemNotaFiscalEntrada itemNotaFiscalEntradaAlias = null;
            // Ordered by note and item code so each note's items keep a stable order after the
            // in-memory grouping.
            var itensDasNotas = base.Session.QueryOver<ItemNotaFiscalEntrada>(() => itemNotaFiscalEntradaAlias).WhereRestrictionOn(() => itemNotaFiscalEntradaAlias.NumeroOrdemNota).IsIn(numords).OrderBy(() => itemNotaFiscalEntradaAlias.NumeroOrdemNota).Asc.ThenBy(() => itemNotaFiscalEntradaAlias.Codigo).Asc.List();


            foreach (var nota in notas)
            {
                nota.Itens = new List<ItemNotaFiscalEntradaIntegracaoContract>();
                var itens = itensDasNotas.Where(x => x.NumeroOrdemNota == nota.Codigo).ToList();
                foreach (var item in itens)
                {
                    // For notes whose operation type hierarchy starts with "9", items whose
                    // product component type is "C" are dropped; items of other notes are all
                    // kept.
                    var itemFake = item.NotaFiscal.TipoOperacao.HierarquiaNumero.StartsWith("9");
                    if (!itemFake || (itemFake && item.Produto.TipoComponente != "C"))
                        nota.Itens.Add(item.Transform<ItemNotaFiscalEntradaIntegracaoContract>());
                }
            }

            // Guarded because the called method throws on an empty list.
            if (notas.Count > 0)
                PreencherPedidosVendaRelacionadosNotaIntegracao(notas);
                
                

            // First item position of the page, e.g. size 50 page 3 gives 101.
            var itemFrom = (filtros.TamanhoPagina * (filtros.NumeroPagina - 1)) + 1;
            // Total comes from the first row's TotalRecords column; an empty page reports zero.
            var totalItensBanco = notas.HasItems() ? notas[0].TotalRecords : 0;
            return new PageMessage<NotaFiscalEntradaIntegracaoContract>(
                       itemFrom, filtros.TamanhoPagina, totalItensBanco, notas, filtros.NumeroPagina);
        }

       [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public Boolean PreencherPedidosVendaRelacionadosNotaIntegracao(IList<NotaFiscalEntradaIntegracaoContract> notas)
        {
            var numords = notas.Select(x => x.Codigo).ToArray();
            // An empty list raises a plain Exception, which is why ListarNotaComIntegracao checks
            // the count first.
            if (numords.Count() == 0)
                throw new Exception("Nenhuma nota foi encontrada para fazer o preenchimento");

            IList<ItemNotaEntradaOrdemCompraContract> notasFiscais = ObterRelacionamentosNotaOrdemCompra(numords);

            foreach(ItemNotaEntradaOrdemCompraContract item in notasFiscais)
            {
                IList listPedidoVenda = Session.CreateSQLQuery(
                    @"select itv.numped, itv.item, itv.quant 
                        from RelacionaPedidoCompraOrcamento rpco  (NOLOCK) 
                            join itemclicad itv (NOLOCK) on itv.item = rpco.ItemVenda 
                        where rpco.NumPedCompra = :pedCompra 
                              and itv.codpro = :codPro ")
                        .SetInt64("pedCompra", item.NumeroPedidoCompra)
                        .SetString("codPro", item.CodigoProduto)
                        .List();

                if (listPedidoVenda.Count > 0)
                {
                    // The note is assumed to be in the list since the links were loaded from its
                    // codes; the item may be absent when it was filtered out earlier, and is then
                    // skipped.
                    NotaFiscalEntradaIntegracaoContract nota = notas.Where(x => x.Codigo == item.NumeroOrdemNota).FirstOrDefault();
                    ItemNotaFiscalEntradaIntegracaoContract itemNota = nota.Itens.Where(x => x.Codigo == item.ItemNota).FirstOrDefault();
                    if (itemNota == null)
                        continue;
                   
                    foreach( object pedido in listPedidoVenda)
                    {
                        // Unboxing casts need the columns to arrive as exactly int, int and
                        // decimal, or the cast throws.
                        itemNota.PedidoVendaRelacionado.Add(new PedidoVendaItemNotaEntradaIntegracaoContract()
                        {
                            NumeroPedido = (int)((object[])pedido)[0],
                            CodigoItem = (int)((object[])pedido)[1],
                            Quantidade = (decimal)((object[])pedido)[2]
                        });
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Links note items to purchase order items through a three-part UNION ALL: explicit links
        /// in atendepedidocompra first, then, only for notes with no such links, the item's own
        /// purchase order number, then the note header's order number for items without one; rows
        /// are sorted by purchase order and product.
        /// </summary>
        public IList<ItemNotaEntradaOrdemCompraContract> ObterRelacionamentosNotaOrdemCompra(int[] numordNotas)
        {
            if (numordNotas.Count() == 0)
                throw new Exception("Nenhuma nota foi informada para obter os relacionamentos com ordem de compra.");

            string condicaoWhere = "";
            // Each int becomes its own text, so [101, 205] gives "i.NumOrd IN (101,205)"; the
            // empty-array check above keeps the list from being "IN ()".
            condicaoWhere = "i.NumOrd IN (" + string.Join(",", numordNotas.Select(x => string.Join(",", x))) + ")";
            string sql = "";
            sql += @"SELECT i.numord as NumeroOrdemNota, i.ITEM as ItemNota, i.codpro as CodigoProduto, 
        apc.QUANTIDADENOTA as QuantidadeNota, i.unidade as UnidadeNota, i.preco as PrecoNota,
        itf.numped as NumeroPedidoCompra, apc.QUANTIDADEPEDIDO as QuantidadeCompra, P.CodigoDeposito as CodigoDepositoCompra, 
        itf.unid as UnidadeCompra, itf.preco as PrecoCompra, itf.ITEM as ItemCompra
        FROM ITNFENTCAD i (NOLOCK) 
            JOIN NFEntraCad NF (NOLOCK) ON NF.NumOrd = i.NumOrd
            JOIN atendepedidocompra apc (NOLOCK) ON apc.NumeroNota = i.numord AND i.codpro = apc.codpro AND I.item = apc.ItemNota
            JOIN itemforcad itf (NOLOCK) ON itf.numped = apc.numeropedido AND itf.codpro = apc.codpro AND itf.item = apc.itempedido
            JOIN PediForCad P (NOLOCK) ON P.NumPed = itf.NumPed
        WHERE " + condicaoWhere + @"
            AND itf.numped > 0 AND itf.numped != 7 ";
            // Second branch: used when the note has no atendepedidocompra rows and the item itself
            // carries a purchase order number; quantities come from the note and order items
            // directly.
            sql += @"
UNION ALL
    SELECT i.numord as NumeroOrdemNota, i.ITEM as ItemNota, i.codpro as CodigoProduto, 
    i.quant as QuantidadeNota, i.unidade as UnidadeNota, i.preco as PrecoNota,
    itf.numped as NumeroPedidoCompra, itf.quant as QuantidadeCompra, P.CodigoDeposito as CodigoDepositoCompra, 
    itf.unid as UnidadeCompra, itf.preco as PrecoCompra, itf.ITEM as ItemCompra
    FROM ITNFENTCAD i (NOLOCK) 
        JOIN NFEntraCad NF (NOLOCK) ON NF.NumOrd = i.NumOrd
        JOIN itemforcad itf (NOLOCK) ON itf.numped = i.numped AND itf.codpro = i.codpro
        JOIN PediForCad P (NOLOCK) ON P.NumPed = itf.NumPed
    WHERE " + condicaoWhere + @"
        AND ISNULL(i.numped, 0) > 0 AND itf.numped != 7
        AND NOT EXISTS(SELECT 1 FROM atendepedidocompra a (NOLOCK) WHERE a.NumeroNota = i.numord) ";
            // Third branch: same fallback but taking the purchase order number from the note
            // header when the item has none.
            sql += @"
UNION ALL
    SELECT i.numord as NumeroOrdemNota, i.ITEM as ItemNota, i.codpro as CodigoProduto, 
    i.quant as QuantidadeNota, i.unidade as UnidadeNota, i.preco as PrecoNota,
    itf.numped as NumeroPedidoCompra, itf.quant as QuantidadeCompra, P.CodigoDeposito as CodigoDepositoCompra, 
    itf.unid as UnidadeCompra, itf.preco as PrecoCompra, itf.ITEM as ItemCompra
    FROM ITNFENTCAD i (NOLOCK) 
        JOIN NFEntraCad NF (NOLOCK) ON NF.NumOrd = i.NumOrd
        JOIN itemforcad itf (NOLOCK) ON itf.numped = NF.numped AND itf.codpro = i.codpro
        JOIN PediForCad P (NOLOCK) ON P.NumPed = itf.NumPed
    WHERE " + condicaoWhere + @"
        AND(NF.numped > 0 AND ISNULL(i.numped, 0) <= 0)
        AND itf.numped != 7
        AND NOT EXISTS(SELECT 1 FROM atendepedidocompra a (NOLOCK) WHERE a.NumeroNota = i.numord) 
    ORDER BY NumeroPedidoCompra, CodigoProduto";

            // Writes the whole generated SQL, including the note number list, to the performance
            // log.
            LogHelper.Performance<NotaFiscalEntradaRepository>("MANUT-559 ==> Ficha 407885  - ObterRelacionamentosNotaOrdemCompra =" + sql, true);
            // DeepTransformer maps the result aliases onto ItemNotaEntradaOrdemCompraContract, so
            // aliases above must match its property names.
            IList<ItemNotaEntradaOrdemCompraContract> notasFiscais = Session.CreateSQLQuery(sql)
                                                                            .SetResultTransformer(new DeepTransformer(typeof(ItemNotaEntradaOrdemCompraContract)))
                                                                            .List<ItemNotaEntradaOrdemCompraContract>();

            return notasFiscais;

        }

        /// <summary>
        /// Refuses a note whose Codigo is still 0, since the order number must be assigned before
        /// insert; after saving it flushes so the write reaches the database within the transaction
        /// right away.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public void SaveOrUpdate(NotaFiscalEntrada nota)
        {
            if (nota.Codigo == 0)
                throw new DomainLayerException("Para inserir nota é necessário obter o novo número de ordem antes.");

            base.SaveOrUpdate(nota);
            base.Flush();
        }

        /// <summary>
        /// Loads the note and its items ordered by item code, converts both to contracts, and
        /// attaches each item's lots with details from the lot product repository.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public NotaFiscalEntradaComItensContract ObterDadosNota(Int32 numeroOrdemNota)
        {
            NotaFiscalEntrada notaFiscalEntradaAlias = null;
            NotaFiscalEntrada nota = base.Session.QueryOver<NotaFiscalEntrada>(() => notaFiscalEntradaAlias)
                                                 .Where(() => notaFiscalEntradaAlias.Codigo == numeroOrdemNota)
                                                 .SingleOrDefault();

            NotaFiscalEntradaComItensContract notaFiscal = nota.Transform<NotaFiscalEntradaComItensContract>();

            ItemNotaFiscalEntrada itemNotaFiscalEntradaAlias = null;
            IList<ItemNotaFiscalEntrada> itens = base.Session.QueryOver<ItemNotaFiscalEntrada>(() => itemNotaFiscalEntradaAlias)
                                                    .Where(() => itemNotaFiscalEntradaAlias.NumeroOrdemNota == numeroOrdemNota)
                                                    .OrderBy(() => itemNotaFiscalEntradaAlias.NumeroOrdemNota).Asc
                                                    .ThenBy(() => itemNotaFiscalEntradaAlias.Codigo).Asc
                                                    .List();

            notaFiscal.Itens = new List<ItemNotaFiscalEntradaContract>();

            // Starts empty so a note without lot rows still returns its items when the lookup
            // below throws RegisterNotFoundException.
            IList<SaidaLoteProduto> loteItem = new List<SaidaLoteProduto>();
            try
            {
                loteItem = DomainBaseRepository<SaidaLoteProduto, ISaidaLoteProdutoRepository>.Repository.ListarPorNotaFiscal(notaFiscal.Codigo);
            }
            catch (RegisterNotFoundException) { }

            foreach (ItemNotaFiscalEntrada itemEntity in itens)
            {
                ItemNotaFiscalEntradaContract item = itemEntity.Transform<ItemNotaFiscalEntradaContract>();
                // Lots are matched to items by item code only.
                foreach (SaidaLoteProduto lote in loteItem.Where(l => l.CodigoItem == item.Codigo).ToList())
                {
                    // The lot list is created only when the item has at least one lot; items
                    // without lots keep whatever Lotes value the transform gave them.
                    if (item.Lotes == null)
                    {
                        item.Lotes = new List<LoteItemContract>();
                    }                    

                    // One lookup per lot row by the note's filial, product and internal lot code;
                    // Bitola and Tonalidade on the result are dereferenced below.
                    LoteProduto loteProduto = DomainBaseNoRules<LoteProduto, ILoteProdutoRepository>.Repository.ObterPorLoteInterno(
                        nota.Filial.Oid, lote.CodigoProduto, lote.LoteInterno);
                    item.Lotes.Add(new LoteItemContract()
                    {
                        Id = loteProduto.Codigo,
                        Lote = loteProduto.Nome,
                        LoteInterno = loteProduto.LoteInterno,
                        CodigoBitola = loteProduto.Bitola.Codigo,
                        CodigoTonalidade = loteProduto.Tonalidade.Codigo,
                        DescricaoTonalidade = loteProduto.Tonalidade.Nome,
                        DescricaoBitola = loteProduto.Bitola.Nome,
                        CodigoDeposito = lote.CodigoDeposito,
                        QuantidadePrimeiraUnidade = lote.Quantidade
                    });
                }
                notaFiscal.Itens.Add(item);
            }
            // Returns the contract with every item, whether or not it has lots.
            return notaFiscal;

        }
    }
}
