/*
 * Works on receivables linked to sales through their origin document, using raw SQL with NOLOCK
 * reads. One method sums an order's receivable values, with optional forecast and situation
 * filters. Another reports whether the order has receivables in one fixed forecast state and
 * situation. AbaterCreditoCancelamentoDocumentoPrevisto deducts a credit from each forecast
 * receivable of the order, either by proration or in full with cancellation. It stamps the audit
 * columns and writes one tracking entry for each receivable.
 */
using GalraRo.Comum;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Security;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Type;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using EntidadeVenda = GalraRo.Entidades.Venda.Venda;

namespace GalraRo.Venda.Repositorios
{
    public class VendaRepository : RepositoryBase<EntidadeVenda>, IVendaRepository
    {
        public decimal ObterTotalContaReceberPeloNumeroPedido(int numeroPedido, SituacaoPrevisao? situacaoPrevisao, CodigosSituacaoDocumentoFinanceiro? situacao)
        {
            var command = "SELECT SUM(CR.VALORNAMOEDA1) TOTAL\r\n" +
                "FROM CONTAARECEBER_R CR (NOLOCK)\r\n" +
                "    JOIN VENDASSCAD V (NOLOCK) ON V.OIDDOCDEORIGEM = CR.RDOCDEORIGEM\r\n" +
                "WHERE CR.OID > 7 AND CR.RDOCDEORIGEM > 7 \r\n" +
                    "AND V.NUMPED = :numeroPedido ";

            // SQL text and bindings use the same HasValue checks, so each named parameter is in
            // the command exactly when it is set.
            if (situacaoPrevisao.HasValue)
                command += " AND CR.SITUACAOPREVISAO = :situacaoPrevisao ";

            if (situacao.HasValue)
                command += " AND CR.RSITUACAO = :oidSituacao ";

            var sqlQuery = Session.CreateSQLQuery(command);

            sqlQuery.SetInt32("numeroPedido", numeroPedido);
            if (situacaoPrevisao.HasValue)
                sqlQuery.SetInt32("situacaoPrevisao", (int)situacaoPrevisao);

            if (situacao.HasValue)
                sqlQuery.SetInt32("oidSituacao", (int)situacao);


            decimal totalCrPrevisto = sqlQuery.UniqueResult<decimal>();

            return totalCrPrevisto;
        }

        /// <summary>
        /// True when at least one receivable matches an order number other than 0 or 7 with TPO
        /// starting "2", SITUACAOPREVISAO 1 and RSITUACAO 2347.
        /// </summary>
        public bool ValidarPrecisaDeduzirItemCanceladoDoContaReceberPrevisto(int numeroPedido)
        {
            var command = @"SELECT COUNT(1) QUANTIDADE
                    FROM CONTAARECEBER_R CR (NOLOCK)
	                    JOIN VENDASSCAD V (NOLOCK) ON CR.RDOCDEORIGEM = V.OIDDOCDEORIGEM
	                    JOIN PEDICLICAD P (NOLOCK) ON P.NUMPED = V.NUMPED
                    WHERE CR.RDOCDEORIGEM > 7
                       AND P.NUMPED NOT IN (0,7)
                       AND P.NUMPED = :numeroPedido
                       AND P.TPO LIKE '2%'
                       AND CR.SITUACAOPREVISAO = 1
                       AND CR.RSITUACAO = 2347";

            int quantidadeRegistros = Session.CreateSQLQuery(command)
                .SetInt32("numeroPedido", numeroPedido)
                .UniqueResult<int>();

            return quantidadeRegistros > 0;
        }

        /// <summary>
        /// All updates and tracking entries in the loop run in this one read-uncommitted
        /// transaction.
        /// </summary>
        [Transaction(isolationLevel: IsolationLevel.ReadUncommitted)]
        public void AbaterCreditoCancelamentoDocumentoPrevisto(int numeroPedido, decimal valorAbater, double totalCrPrevisto, bool excluirCrPrevisto)
        {
            double valorEntregue = NotaFiscalSaida.Repository.ObterValorTotalItensEntregue(numeroPedido);
            decimal valorDeducionAcumulado = default(decimal);
            decimal totalAcumuladoCrPrevisto = default(decimal);
            decimal valoDeduzido = default(decimal);

            var commandCrPrevistoPeiddo = @"SELECT CR.OID, CR.VALORNAMOEDA1, CR.CREDITOACUMULADO FROM CONTAARECEBER_R CR (NOLOCK) 
            JOIN VENDASSCAD V (NOLOCK) ON V.OIDDOCDEORIGEM = CR.RDOCDEORIGEM 
            WHERE CR.SITUACAOPREVISAO = 1 AND CR.RDOCDEORIGEM > 7 AND V.NUMPED = :numeroPedido";

            // Each row arrives as object[] holding OID, VALORNAMOEDA1 and CREDITOACUMULADO; only
            // the first two are read.
            var lstContaReceber = Session.CreateSQLQuery(commandCrPrevistoPeiddo)
                .SetInt32("numeroPedido", numeroPedido)
                .List();

            foreach (var item in lstContaReceber)
            {
                var obj = item as object[];

                var oidCr = (int)obj[0];
                var valorCr = (decimal)obj[1];

                // With excluirCrPrevisto the whole value is deducted so the receivable drops to
                // zero before it is cancelled below; otherwise the credit is prorated.
                if (excluirCrPrevisto)
                    valoDeduzido = valorCr;
                else
                {
                    totalAcumuladoCrPrevisto += valorCr;
                    // The rounded share of the running total is computed first, and the amount
                    // already deducted is then subtracted, so rounding never drifts. For example,
                    // with valorAbater 10, totalCrPrevisto 30 and rows of 10 each, the deductions
                    // are 3.33, then 6.67 − 3.33 = 3.34, then 10 − 6.67 = 3.33, which add up to
                    // exactly 10. A totalCrPrevisto of zero throws DivideByZeroException here.
                    valoDeduzido = System.Math.Round((valorAbater / (decimal)totalCrPrevisto) * totalAcumuladoCrPrevisto, 2) - valorDeducionAcumulado;
                    valorDeducionAcumulado += valoDeduzido;
                }

                // The deduction is subtracted from the stored value of the row with the same oid.
                var commandUpdateValorCr = @"update DocDeOrigem set ValorNaMoeda1 = ValorNaMoeda1 - :valor where oid = :oidCr";
                var queryUpdateValorCr = Session.CreateSQLQuery(commandUpdateValorCr);
                queryUpdateValorCr.SetInt32("oidCr", oidCr);
                queryUpdateValorCr.SetDecimal("valor", valoDeduzido);
                queryUpdateValorCr.ExecuteUpdate();

                var commandUpdateCreditoAcumuladoCr = @"update item set atualizadoem = getdate(), atualizadopor = :oidUsuario where oid = :oidCr";

                var queryUpdateDataAlteracaoContaReceber = Session.CreateSQLQuery(commandUpdateCreditoAcumuladoCr);
                queryUpdateDataAlteracaoContaReceber.SetInt32("oidCr", oidCr);
                // The user oid comes from the logged user's credential data under "OidUsuario".
                queryUpdateDataAlteracaoContaReceber.SetInt32("oidUsuario", UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario"));
                queryUpdateDataAlteracaoContaReceber.ExecuteUpdate();

                // Only in exclusion mode is the receivable set to Cancelado and its item row
                // marked excluded.
                if (excluirCrPrevisto)
                {
                    var commandCancelaSituacaoCr = @"update docdeorigem set rsituacao = :oidSituacao where oid = :oidCr";
                    var queryCancelaSituacaoCr = Session.CreateSQLQuery(commandCancelaSituacaoCr);
                    queryCancelaSituacaoCr.SetInt32("oidCr", oidCr);
                    queryCancelaSituacaoCr.SetInt32("oidSituacao", (int)CodigosSituacaoDocumentoFinanceiro.Cancelado);
                    queryCancelaSituacaoCr.ExecuteUpdate();

                    var commandCancelaItemPrevisto = @"update Item set excluido = 1 where oid = :oidCr";
                    var queryCancelaItemPrevisto = Session.CreateSQLQuery(commandCancelaItemPrevisto);
                    queryCancelaItemPrevisto.SetInt32("oidCr", oidCr);
                    queryCancelaItemPrevisto.ExecuteUpdate();
                }

                // One tracking entry is written per receivable, recording the amount deducted and
                // the order number.
                Acompanhamento.Repository.Gravar(TipoAcompanhamento.IncluirCredito, oidCr, string.Format("Atualizado crédito referente ao cancelamento no valor: R$ {0} referente aos itens cancelados no pedido: {1}", valoDeduzido, numeroPedido));
            }
        }

    }
}
