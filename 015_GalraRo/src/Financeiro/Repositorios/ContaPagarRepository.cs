/*
 * Reads accounts payable through the NHibernate Session inherited from RepositoryBase<ContaPagar>,
 * using QueryOver for entity and projection lookups and native SQL with NOLOCK hints for the
 * reporting queries. ListarInvoicesAntecipa is the main path: it fills placeholders in a paged SQL
 * text and runs it. It then enriches each returned row with input notes, installments, payment
 * breakdowns and retained taxes loaded by the private helpers, and wraps the page in a
 * PageMessage. The helpers exchange data through the lists they return and through properties they
 * set on the page rows, so _CarregarNotasConsolidacaoInvoice has to run before the loop that reads
 * OrigemConsolidacao. The class holds no fields of its own.
 */
namespace GalraRo.Financeiro.Repositorios
{
    using System;
    using System.Data;
    using System.Linq.Expressions;
    using Entidades.Financeiro;
    using NHibernate.Criterion;
    using NHibernate.Criterion.Lambda;
    using Domain.Orcamento.Entities.NH.Financeiro;
    using GalraRo.Comum;
    using GalraRo.Core.Enums;
    using GalraRo.Data.Pagging;
    using GalraRo.Financeiro.Contratos;
    using GalraRo.Financeiro.Dominio.Entidades;
    using GalraRo.Spring.Data.NHibernate;
    using GalraRo.Core;
    using global::Spring.Transaction.Interceptor;
    using NHibernate;
    using NHibernate.SqlCommand;
    using NHibernate.Transform;
    using System.Collections.Generic;
    using System.Linq;
    using GalraRo.Repositorios.Fiscal.NotaFiscal.Entrada;
    using Entidades.Comum;
    using Entidades.Fiscal.NotaFiscal.Entrada;
    using Numero = GalraRo.Comum.Constantes.Numero;

    /// <summary>
    /// Declares no fields, so every call works only from its arguments, the inherited Session and
    /// the database.
    /// </summary>
    public class ContaPagarRepository : RepositoryBase<ContaPagar>, GalraRo.Repositorios.Financeiro.IContaPagarRepository
    {
        /// <summary>
        /// Returns null both when no payable has that Oid and when oidContaPagar is not above
        /// Numero.SETE, because the two Where clauses are combined with AND.
        /// </summary>
        public ContaPagar Obter(int oidContaPagar, bool somenteLeitura = true)
        {
            var query = Session
                .QueryOver<ContaPagar>()
                .Where(x => x.Oid > Numero.SETE)
                .Where(x => x.Oid == oidContaPagar);

            // A read-only entity is not dirty-checked, so changes made to it are not flushed;
            // callers that intend to modify the result must pass false.
            if (somenteLeitura)
                query.ReadOnly();

            return query.SingleOrDefault();
        }

        /// <summary>
        /// Each column alias in the SQL matches a property of NotaFiscalAlerta, and AliasToBean
        /// uses those aliases to fill the objects, so renaming an alias breaks the mapping.
        /// </summary>
        public IList<NotaFiscalAlerta> ConsultarNotaEnvioAlerta()
        {
            // The value threshold is held as text with a comma decimal separator and is converted
            // after REPLACE, so 1500,50 becomes 1500.50. The GROUP BY over every selected column
            // acts as a DISTINCT on rows that the rateio and communication joins repeat, and style
            // 103 formats the due date as dd/mm/yyyy.
            var result =
                Session
                .CreateSQLQuery(
                    @"SELECT C2.VALOR AS Email, CP.CODIGO AS Codigo,FORN.NOME AS Fornecedor, CONVERT(DECIMAL(12,2),CP.VALORNAMOEDA1) AS Valor,  CONVERT(CHAR(10),CP.VENCIMENTO,103) AS Vencimento, CP.Oid OidContaPagar
FROM DOCDEORIGEM_R DOC (NOLOCK)
	JOIN FORNECEDOR_R FORN (NOLOCK) ON FORN.OID = DOC.REMITENTE 
	JOIN CONTAAPAGAR_R CP (NOLOCK) ON DOC.OID = CP.RDOCDEORIGEM 
	JOIN MOVIMENTOGERENCIAL_R MG (NOLOCK) ON MG.RORIGEM = DOC.OID 
	JOIN FATOGERENCIAL FG (NOLOCK) ON MG.OID = FG.RMOVIMENTOGERENCIAL 
	JOIN FILTRODERATEIO FR (NOLOCK) ON FG.OID = FR.RFATOGERENCIAL 
	JOIN ADITIVO AD1 (NOLOCK) ON FR.RCONTACONTABIL = AD1.RITEM AND AD1.RDEFINICAO = 37537 
	JOIN CONTACONTABIL_R CONT (NOLOCK) ON CONT.OID = FR.RCONTACONTABIL 
	JOIN (SELECT C1.RITEM, C1.VALOR FROM COMUNICACAO C1 (NOLOCK) WHERE C1.RTIPO = 1073) C2 ON C2.RITEM = AD1.NVALOR 
	JOIN COMUNICACAO COM1 (NOLOCK) ON COM1.RITEM = AD1.NVALOR 
WHERE DOC.OID > 7
    AND DOC.VALORNAMOEDA1 < (SELECT CONVERT(DECIMAL(12, 2), REPLACE(SVALOR, ',', '.')) FROM ADITIVO (NOLOCK) WHERE RDEFINICAO = 37538 AND RITEM = COM1.RENDERECO)
    AND DOC.RTPO IN (SELECT RTPO FROM TPOINTERFERENCIA (NOLOCK) WHERE RTPOINTEGRACAO = 37536 AND VALOR = 'S' )
    AND DOC.OID IN (SELECT RITEM FROM CLASSIFICACAO (NOLOCK) WHERE RCATEGORIA = 2472)
    AND DOC.OID NOT IN (SELECT RDOCDEORIGEM FROM CONTAAPAGAR_R CP1 (NOLOCK) WHERE( CP1.OID > 7 AND CP1.RSITUACAO IN(2346, 2371, 2417) OR CP1.AUTORIZADO = 1 OR CP1.SITUACAOPREVISAO = 2)AND CP1.RTIPO NOT IN(14670, 15013))
    AND DOC.OID IN (SELECT RDOCDEORIGEM FROM CONTAAPAGAR_R (NOLOCK) )
    AND CP.VENCIMENTO <= :dataReferencia
GROUP BY C2.VALOR, CP.CODIGO, FORN.NOME, CP.VALORNAMOEDA1,  CP.VENCIMENTO, CP.OID
ORDER BY CP.CODIGO"
                    )
                    .SetDateTime("dataReferencia", DateTime.Now.Date)
                    .SetResultTransformer(Transformers.AliasToBean(typeof(NotaFiscalAlerta)))
                    .List<NotaFiscalAlerta>();

            return result;
        }

        /// <summary>
        /// Uses a correlated EXISTS, so every payable that shares its origin document with an input
        /// note of that Codigo is returned, which may be several installments; when nothing
        /// matches, the list is empty.
        /// </summary>
        public IList<ContaPagar> ObterContaPagarAssociadoNotaFiscalEntrada(int numeroOrdemNota)
        {
            // These aliases are only placeholders inside the lambda expressions that QueryOver
            // translates to SQL, and they are never dereferenced at run time.
            ContaPagar cpAlias = null;
            NotaFiscalEntrada notaFiscalEntradaAlias = null;

            var result = Session.QueryOver(() => cpAlias)
                    .Where(() => cpAlias.Oid > Numero.SETE)
                    .WithSubquery
                    .WhereExists(QueryOver.Of<NotaFiscalEntrada>(() => notaFiscalEntradaAlias)
                                          .Where(() => notaFiscalEntradaAlias.OidDocumentoOrigem == cpAlias.OidDocumentoOrigem)
                                          .Where(() => notaFiscalEntradaAlias.Codigo == numeroOrdemNota)
                                          .Select(Projections.Property(() => notaFiscalEntradaAlias.OidDocumentoOrigem)))
                    .List();

            return result;
        }
        /// <summary>
        /// Runs in a Spring-managed read-only transaction at read-uncommitted isolation, in line
        /// with the NOLOCK hints in its SQL. The page number is 1-based: pagina 3 with
        /// tamanhoPagina 20 selects RowNumber 41 to 60.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<InvoiceCapaAntecipaContract> ListarInvoicesAntecipa(int idComprador, DateTime dataInicialAlteracao, DateTime dataFinalAlteracao, string cpfCnpjFornecedor, int idFornecedor, int idDocumentoOrigemPagar, int pagina, int tamanhoPagina)
        {
            // The value read here is trimmed and upper-cased before it is compared with "S", so "
            // s" also enables the integration branch.
            var usaIntegracaoAntecipa = Parametro.Repository.ObterParametro("UTILIZA_INTEGRACAO_ANTECIPA", 1);
            // These seven codes repeat the literal NOT IN lists written into every SQL text in
            // this class, so the array and those lists must change together. The array is used
            // both to exclude tax payables from installments and to load the retained-tax
            // payables.
            var tiposImpostos = new int[] { 10896, 14670, 15013, 20039, 20040, 26382, 38063 };

            // The four filters and dataFiltroContaPagar fill placeholders {0} to {4} through
            // string.Format. An empty string adds no condition, and literal braces added to the
            // SQL would have to be doubled.
            var filtroAditivo = "";
            var filtroFornecedor = "";
            var filtroDocumento = "";
            var filtroFornecedorContaPagar = "";

            // The CTE numbers the union of two branches by AtualizadoEm. The first branch returns
            // origin documents with OidAtoConsolidacao 0 that have an eligible payable, or a
            // qualifying act on one. The second branch returns origin-9 payables, with the Oid of
            // their type-2439 act as OidAtoConsolidacao. Each row repeats the full COUNT as
            // TotalRecords.
            const string queryText =

@"
WITH paginacao AS (SELECT ROW_NUMBER() OVER ( order by V.AtualizadoEm asc ) as 'RowNumber',  

V.Oid, V.CodigoItem, V.OidEmpresa, V.CnpjEmpresa, 
V.OidEmitente, V.CnpjEmitente, V.CriadoEm, V.AtualizadoEm, 
V.Valor, V.OidAtoConsolidacao
FROM (
    SELECT DO.OID AS Oid, DO.CODIGO AS CodigoItem, EMP.OID AS OidEmpresa, EMP.IDENTIFICADOR AS CnpjEmpresa, DO.REMITENTE AS OidEmitente, FO.IDENTIFICADOR AS CnpjEmitente, DO.CRIADOEM AS CriadoEm, DO.ATUALIZADOEM AS AtualizadoEm, DO.VALORNAMOEDA1 AS Valor, 0 AS OidAtoConsolidacao
    FROM DOCDEORIGEM_R DO (NOLOCK)
        JOIN PESSOA_R FO (NOLOCK) ON FO.OID = DO.REMITENTE
        JOIN FILIAL_R FI (NOLOCK) ON FI.OID = DO.RDESTINATARIO
        JOIN EMPRESA_R EMP (NOLOCK) ON EMP.OID = FI.RESCOPO
        {0}
    WHERE DO.OID > 7
        AND DO.CID = 142 
        AND EMP.OID = :idComprador {1}
        AND EXISTS(  
            SELECT 1 FROM CONTAAPAGAR_R CP (NOLOCK)
			WHERE CP.OID > 7 
               AND CP.RDOCDEORIGEM = DO.OID  {2} {4}
			   AND CP.RSITUACAO = 2347
			   AND CP.SITUACAOPREVISAO = 3
			   AND CP.RGRUPODEBORDERO <= 7
			   AND CP.VALORNAMOEDA1 > 0
			   AND CP.RTIPO NOT IN (10896, 14670, 15013, 20039, 20040, 26382, 38063)

        union all 

            SELECT 1  --  PA 406617
            FROM ATOFINANCEIRO ATO (NOLOCK)
	            JOIN ACAOFINANCEIRA ACAO (NOLOCK) ON ACAO.RATOFINANCEIRO = ATO.OID AND ATO.RTIPO = 2439 AND ATO.RDOCDEVOLUCAO <= 7 AND ATO.RESTORNO <= 7
	            JOIN CONTAAPAGAR_R CP (NOLOCK) ON CP.OID = ACAO.RCONTA AND CP.RDOCDEORIGEM > 9
            WHERE ATO.OID > 7 AND CP.OID > 7 
                AND CP.RDOCDEORIGEM = DO.OID  {2} {4}
	            AND ATO.RTIPO = 2439 AND ATO.RDOCDEVOLUCAO <= 7 AND ATO.RESTORNO <= 7
	            AND CP.RDOCDEORIGEM > 9 AND CP.SITUACAOPREVISAO = 2 
	            AND EXISTS( 
		            SELECT 1 FROM ACAOFINANCEIRA ACAO1 (NOLOCK)
		            JOIN CONTAAPAGAR_R CPANTECIP (NOLOCK) ON CPANTECIP.OID = ACAO1.RCONTA AND CPANTECIP.RDOCDEORIGEM = 9
		            WHERE ACAO1.RATOFINANCEIRO = ACAO.RATOFINANCEIRO AND ACAO1.RATOFINANCEIRO = ATO.OID
			            AND CPANTECIP.RSITUACAO = 39985 
			            AND CPANTECIP.SITUACAOPREVISAO = 3 
			            AND CPANTECIP.RGRUPODEBORDERO <= 7
			            AND CPANTECIP.VALORNAMOEDA1 > 0
			            AND CPANTECIP.RTIPO NOT IN (10896, 14670, 15013, 20039, 20040, 26382, 38063)
                AND CP.RTIPO NOT IN (10896, 14670, 15013, 20039, 20040, 26382, 38063)
	    )

    )

    UNION ALL

    SELECT CP.OID, CP.CODIGO, EMP.OID, EMP.IDENTIFICADOR, CP.REMITENTE, FO.IDENTIFICADOR, CP.CRIADOEM, CP.ATUALIZADOEM, CP.VALORNAMOEDA1, ATO.OID
    FROM 

        (SELECT * FROM CONTAAPAGAR_R CP  (NOLOCK)
        WHERE CP.OID > 7
            AND CP.RSITUACAO = 2347
            AND CP.SITUACAOPREVISAO = 3
            AND CP.RDOCDEORIGEM = 9 {4}
            AND CP.RGRUPODEBORDERO <= 7
            AND CP.VALORNAMOEDA1 > 0
            AND CP.RTIPO NOT IN (10896, 14670, 15013, 20039, 20040, 26382, 38063) 
        ) CP -- tentativa de melhorar performance

        JOIN ACAOFINANCEIRA ACAO (NOLOCK) ON ACAO.RCONTA = CP.OID
        JOIN ATOFINANCEIRO_R ATO (NOLOCK) ON ATO.OID = ACAO.RATOFINANCEIRO
        JOIN PESSOA_R FO (NOLOCK) ON FO.OID = CP.REMITENTE
        JOIN FILIAL_R FI (NOLOCK) ON FI.OID = CP.RDESTINATARIO
        JOIN EMPRESA_R EMP (NOLOCK) ON EMP.OID = FI.RESCOPO
        {0}
    WHERE CP.OID > 7
    AND EMP.OID = :idComprador {3}
    AND CP.RSITUACAO = 2347
    AND CP.SITUACAOPREVISAO = 3
    AND CP.RDOCDEORIGEM = 9 {4}
    AND CP.RGRUPODEBORDERO <= 7
    AND CP.VALORNAMOEDA1 > 0
    AND CP.RTIPO NOT IN (10896, 14670, 15013, 20039, 20040, 26382, 38063)
    AND ATO.RTIPO = 2439
    AND ATO.RESCOPO <= 7
) V
        
    ) SELECT (SELECT COUNT(1) FROM Paginacao) TotalRecords,* 
FROM Paginacao  
WHERE RowNumber 
BETWEEN ((:tamanhoPagina * :numeroPagina)-:tamanhoPagina+1) AND (:tamanhoPagina * :numeroPagina)  
ORDER BY RowNumber ";

            // As an inner join, this drops every supplier that lacks the ADITIVO row for
            // definition 39982.
            filtroAditivo = @" JOIN ADITIVO A ON A.RITEM = FO.OID AND A.RDEFINICAO = 39982 ";

            // With "S", the join becomes LEFT so suppliers without the row are kept. Otherwise the
            // inner join also requires SVALOR to equal 'S', so only suppliers explicitly marked
            // 'S' remain.
            if (usaIntegracaoAntecipa.Trim().ToUpper() == "S")
            {
                filtroAditivo = @" LEFT " + filtroAditivo;
                // This filter goes into placeholders {1} and {3}, so both branches drop
                // suppliers marked 'N'.
                filtroFornecedor += @" AND  ISNULL(A.SVALOR, '') <> 'N' ";
                filtroFornecedorContaPagar += @" AND  ISNULL(A.SVALOR, '') <> 'N' ";
            }
            else
                filtroAditivo += @" AND A.RDEFINICAO = 39982 AND A.SVALOR = 'S' ";

            // Despite its name, this fragment also carries the supplier-id and document
            // conditions, because {4} is the only placeholder that reaches both EXISTS subqueries
            // and the consolidation branch.
            string dataFiltroContaPagar = "";

            // When a date is default(DateTime) its condition is left out of the SQL and its
            // parameter is not bound below.
            if (dataInicialAlteracao != default(DateTime))
            {
                // Dropping the time part makes the lower bound start at midnight of the given day.
                dataInicialAlteracao = dataInicialAlteracao.Date;

                dataFiltroContaPagar += @" AND CP.ATUALIZADOEM >= :dataInicialAlteracao ";
            }

            if (dataFinalAlteracao != default(DateTime))
            {
                // The upper bound becomes the next midnight and is compared with <. A final date
                // of day D at 15:30 therefore keeps every update made during day D.
                dataFinalAlteracao = dataFinalAlteracao.Date.AddDays(1);

                dataFiltroContaPagar += @" AND CP.ATUALIZADOEM < :dataFinalAlteracao ";
            }

            // The id goes into {1} for the origin-document branch and into {4} for the payable
            // subqueries, so both branches filter by supplier.
            if (idFornecedor > Numero.SETE)
            {
                filtroFornecedor += @" AND DO.REmitente = :idFornecedor ";
                dataFiltroContaPagar += @" AND CP.REmitente = :idFornecedor ";
            }

            // The CPF/CNPJ is compared verbatim with FO.IDENTIFICADOR, so it must be in the exact
            // format stored there.
            if (!string.IsNullOrEmpty(cpfCnpjFornecedor))
            {
                filtroFornecedor += @" AND FO.IDENTIFICADOR = :cpfCnpjFornecedor ";
                filtroFornecedorContaPagar += @" AND FO.IDENTIFICADOR = :cpfCnpjFornecedor ";
            }

            if (idDocumentoOrigemPagar > Numero.NOVE)
            {
                // In the EXISTS the id may match either the origin document or the payable itself.
                // The {4} fragment applies the same match, and {4} is used in every branch as
                // well.
                filtroDocumento += @"  AND ( CP.RDOCDEORIGEM = :idDocumentoOrigemPagar OR CP.OID = :idDocumentoOrigemPagar )  ";
                dataFiltroContaPagar += @" AND ( CP.RDOCDEORIGEM = :idDocumentoOrigemPagar OR CP.OID = :idDocumentoOrigemPagar ) ";
            }

            // The argument order fixes which fragment fills each numbered placeholder in
            // queryText.
            var resultQ = string.Format(queryText, filtroAditivo, filtroFornecedor, filtroDocumento, filtroFornecedorContaPagar, dataFiltroContaPagar);

            var result = Session
                .CreateSQLQuery(resultQ);


            // Each optional parameter is bound under the same condition that wrote its placeholder
            // into the SQL, so the two must stay in step.
            result.SetInt32("idComprador", idComprador);
            // Checking the built text avoids repeating the default(DateTime) tests made earlier.
            if (dataFiltroContaPagar.Contains(":dataInicialAlteracao"))
                result.SetDateTime("dataInicialAlteracao", dataInicialAlteracao);

            if (dataFiltroContaPagar.Contains(":dataFinalAlteracao"))
                result.SetDateTime("dataFinalAlteracao", dataFinalAlteracao);

            if (idFornecedor > Numero.SETE)
                result.SetInt32("idFornecedor", idFornecedor);

            if (!string.IsNullOrEmpty(cpfCnpjFornecedor))
                result.SetString("cpfCnpjFornecedor", cpfCnpjFornecedor);

            if (idDocumentoOrigemPagar > Numero.NOVE)
                result.SetInt32("idDocumentoOrigemPagar", idDocumentoOrigemPagar);

            // The page arithmetic runs in SQL, so pagina 0 or a negative value yields an empty
            // range rather than an error here.
            result.SetInt64("numeroPagina", pagina);
            result.SetInt64("tamanhoPagina", tamanhoPagina);
            // Aliases such as RowNumber, TotalRecords and OidAtoConsolidacao must match property
            // names on InvoiceCapaAntecipaContract for this transformer to fill them.
            result.SetResultTransformer(Transformers.AliasToBean(typeof(InvoiceCapaAntecipaContract)));

            IList<InvoiceCapaAntecipaContract> docs = result.List<InvoiceCapaAntecipaContract>();

            // An empty page skips all enrichment queries and returns with a zero total.
            if (docs.Count > 0)
            {
                // For rows of the first SQL branch, Oid is an origin-document Oid, which is the
                // key used to load their notes and installments.
                var oidDocs = docs.Where(x => x.OidAtoConsolidacao == 0).Select(x => x.Oid).ToArray();

                var docNotas = _CarregarNotasInvoice(oidDocs);
                // Besides returning notes, this call fills OrigemConsolidacao on the consolidation
                // rows, which the loop below iterates, so it must run first.
                var docNotasConsolidacao = _CarregarNotasConsolidacaoInvoice(docs);
                // For consolidation rows, Oid is the payable's own Oid, not an origin document.
                var oidDocConsolidacao = docs.Where(x => x.OidAtoConsolidacao > 0).Select(x => x.Oid).ToArray();

                var docContasPagar = _ObterContaPagarAntecipa(oidDocs, oidDocConsolidacao, tiposImpostos, idDocumentoOrigemPagar);

                PagamentoAtoFinanceiroContract pagamentoAtoContrato = null;
                AtoFinanceiro atoAlias = null;
                AcaoFinanceira acaoAlias = null;
                Pagamento pagamentoAlias = null;
                Categoria categoriaAlias = null;
                Domain.Orcamento.Entities.NH.Financeiro.TipoDeDocumento tipoAlias = null;
                // Only installments whose projected ValorPagamento is positive have payments and
                // retained taxes loaded for them. For a replaced anticipation installment, this
                // value is the anticipation payable's ValorPago, but the Oid is the original one.
                var oidsAto = docContasPagar.Where(x => x.ValorPagamento > 0).Select(x => x.Oid).ToArray();
                // Payments are collected in one query for all of those installments. The type is
                // left-joined so a payment without a type is still returned, and only acts of type
                // 2372 or 23724 with OidEstorno at or below Numero.SETE are considered.
                // OidAtoFinanceiro receives the act's Codigo.
                var pgtoAto = Session.QueryOver<Pagamento>(
                        () => pagamentoAlias
                    )
                   .JoinAlias(() => pagamentoAlias.AcaoFinanceira, () => acaoAlias)
                   .JoinAlias(() => acaoAlias.AtoFinanceiro, () => atoAlias)
                   .JoinAlias(() => pagamentoAlias.Tipo, () => tipoAlias, JoinType.LeftOuterJoin)
                   .JoinAlias(() => pagamentoAlias.CategoriaTipo, () => categoriaAlias)
                    .WhereRestrictionOn(() => acaoAlias.OidConta).IsIn(oidsAto)
                    .Where(() => (int)atoAlias.Tipo == 2372 || (int)atoAlias.Tipo == 23724)
                    .Where(() => atoAlias.OidEstorno <= Numero.SETE)
                    .SelectList(lista => lista
                        .Select(() => atoAlias.Codigo).WithAlias(() => pagamentoAtoContrato.OidAtoFinanceiro)
                        .Select(() => atoAlias.Data).WithAlias(() => pagamentoAtoContrato.DataAtoFinanceiro)
                        .Select(() => atoAlias.Tipo).WithAlias(() => pagamentoAtoContrato.OidTipoAtoFinanceiro)
                        .Select(() => acaoAlias.Oid).WithAlias(() => pagamentoAtoContrato.OidAcaoFinanceira)
                        .Select(() => acaoAlias.OidConta).WithAlias(() => pagamentoAtoContrato.OidConta)
                        .Select(() => pagamentoAlias.Oid).WithAlias(() => pagamentoAtoContrato.OidPagamento)
                        .Select(() => pagamentoAlias.OidTipo).WithAlias(() => pagamentoAtoContrato.OidTipoPagamento)
                        .Select(() => pagamentoAlias.OidSituacao).WithAlias(() => pagamentoAtoContrato.OidSituacaoPagamento)
                        .Select(() => pagamentoAlias.Valor).WithAlias(() => pagamentoAtoContrato.ValorPagamento)
                        .Select(() => categoriaAlias.OidSuper).WithAlias(() => pagamentoAtoContrato.OidSuperTipoPagamento)
                        .Select(() => tipoAlias.OidTratamento).WithAlias(() => pagamentoAtoContrato.OidTratamentoTipoPagamento)
                    )
                    .TransformUsing(new AliasToBeanResultTransformer(typeof(PagamentoAtoFinanceiroContract)))
                    .List<PagamentoAtoFinanceiroContract>();

                ContaPagar contaPagarAlias = null;
                // Tax payables are matched on OidDocumentoOrigem against installment Oids, so a
                // tax belongs to the installment whose Oid is its origin. Only confirmed ones
                // count.
                var impostos = Session.QueryOver<ContaPagar>(() => contaPagarAlias)
                    .WhereRestrictionOn(() => contaPagarAlias.OidDocumentoOrigem).IsIn(oidsAto)
                    .WhereRestrictionOn(() => contaPagarAlias.CodigoTipo).IsIn((Array)tiposImpostos)
                    .Where(() => contaPagarAlias.CodigoSituacaoPrevisao == (int)SituacaoPrevisao.Confirmado)
                    .List();

                foreach (var documento in docs)
                {
                    // The lists are created on demand so the AddRange and Add calls below never
                    // run on null.
                    if (documento.NotasFiscais == null)
                        documento.NotasFiscais = new List<InvoiceNotaEntradaAntecipaContract>();
                    if (documento.Pagamentos == null)
                        documento.Pagamentos = new List<InvoicePagamentoAntecipaContract>();

                    if (documento.OidAtoConsolidacao == 0)
                    {
                        var notasDoc = docNotas.Where(x => x.OidDocumentoOrigem == documento.Oid);
                        if (notasDoc.Count() > 0)
                            documento.NotasFiscais.AddRange(notasDoc);
                    }
                    else
                    {
                        // A consolidation row gathers notes from every origin document found for
                        // it, and a note whose NumeroDeOrdem is already on the row is skipped so
                        // it is not listed twice.
                        foreach (var origem in documento.OrigemConsolidacao)
                        {
                            var notasOrigem = docNotasConsolidacao.Where(x => x.OidDocumentoOrigem == origem && !documento.NotasFiscais.Any(y => y.NumeroDeOrdem == x.NumeroDeOrdem));
                            if (notasOrigem.Count() > 0)
                                documento.NotasFiscais.AddRange(notasOrigem);
                        }
                    }

                    // Installments are numbered 1, 2, 3 per row, in the order
                    // _ObterContaPagarAntecipa returns them: by origin document, then due date.
                    int numeroParcela = Numero.UM;
                    // This match works for consolidation rows because their installments carry
                    // their own Oid in OidDocumentoOrigem, and for replaced anticipation
                    // installments because the original origin was copied back onto them.
                    var contas = docContasPagar.Where(x => x.OidDocumentoOrigem == documento.Oid);
                    foreach (var conta in contas)
                    {
                        conta.NumeroParcela = numeroParcela.ToString();
                        conta.Moeda = "BRL";
                        // ValorLiquido restarts from Valor here, so any ValorLiquido set in
                        // _ObterContaPagarAntecipa is replaced.
                        conta.ValorLiquido = conta.Valor;

                        if (conta.OidDocumentoOrigem > Numero.NOVE)
                        {
                            // Only the first type-39987 charge on the installment is read, and a
                            // missing charge adds 0. A replaced anticipation installment already
                            // carries its own charge in ValorDesconto, so the two add up. For
                            // example, Valor 1000 and a charge of 30 give ValorDesconto 30 and
                            // ValorLiquido 970.
                            var encargo = Encargo.Repository.SelectQuery<Encargo>(e => e.OidItem == conta.Oid && e.OidTipo == 39987).Take(1).SingleOrDefault();
                            conta.ValorDesconto += encargo?.Valor ?? 0;
                            conta.ValorLiquido -= conta.ValorDesconto;

                            // The row's AtualizadoEm is raised to the latest installment update,
                            // so a change to any installment shows on the row.
                            if (documento.AtualizadoEm < conta.AtualizadoEm)
                                documento.AtualizadoEm = conta.AtualizadoEm;

                            // The discount is taken only from the first note on the row.
                            if (documento.NotasFiscais?.Count > 0)
                                documento.NotasFiscais[0].ValorLiquido -= conta.ValorDesconto;
                        }

                        var pgtoConta = pgtoAto.Where(x => x.OidConta == conta.Oid);

                        // This discards the ValorPago copied by the projection, which served only
                        // to choose oidsAto, and rebuilds the amount from the payment rows.
                        conta.ValorPagamento = 0;
                        foreach (var atoFinanceiroPagamento in pgtoConta)
                        {
                            // Types 2385 and 2386 count as principal. Under super type 2330,
                            // treatments 2333 and 30317 count as fine and anything else as
                            // interest. Under super type 2337, everything except the four listed
                            // types counts as discount. Any other payment is ignored, and each
                            // amount is rounded to two decimals before it is summed.
                            if (atoFinanceiroPagamento.OidTipoPagamento == 2385
                                || atoFinanceiroPagamento.OidTipoPagamento == 2386)
                            {
                                conta.ValorPagamento += Math.Round(atoFinanceiroPagamento.ValorPagamento, 2);
                            }
                            else if (atoFinanceiroPagamento.OidSuperTipoPagamento == 2330)
                            {
                                if (atoFinanceiroPagamento.OidTratamentoTipoPagamento == 2333 || atoFinanceiroPagamento.OidTratamentoTipoPagamento == 30317)
                                    conta.ValorMulta += Math.Round(atoFinanceiroPagamento.ValorPagamento, 2);
                                else
                                    conta.ValorJuros += Math.Round(atoFinanceiroPagamento.ValorPagamento, 2);
                            }
                            else if (atoFinanceiroPagamento.OidSuperTipoPagamento == 2337)
                            {
                                if (atoFinanceiroPagamento.OidTipoPagamento != 27966 && atoFinanceiroPagamento.OidTipoPagamento != 27967 && atoFinanceiroPagamento.OidTipoPagamento != 27968 && atoFinanceiroPagamento.OidTipoPagamento != 38069)
                                    conta.ValorDesconto += Math.Round(atoFinanceiroPagamento.ValorPagamento, 2);
                            }
                        }

                        // Adjustments are folded in only when principal was paid. For example,
                        // principal 970, interest 5, fine 2 and discount 30 give 970 + (5 + 2 −
                        // 30) = 947. With no principal, the adjustments stay only in their own
                        // fields.
                        if (conta.ValorPagamento != 0)
                            conta.ValorPagamento += Math.Round(conta.ValorJuros + conta.ValorMulta - conta.ValorDesconto, 2);

                        // The sum over no matching tax payables is 0, as it is for installments
                        // that were not in oidsAto.
                        conta.ValorImpostoRetido = impostos.Where(x => x.OidDocumentoOrigem == conta.Oid).Sum(x => x.Valor);
                        // Retained taxes accumulate on the first note only, as with the discount
                        // above.
                        if (documento.NotasFiscais.Count() > 0)
                            documento.NotasFiscais[0].ImpostosRetidos += conta.ValorImpostoRetido;

                        documento.Pagamentos.Add(conta);

                        numeroParcela++;
                    }
                }
            }

            // This mirrors the SQL's first row number: page 3 of size 20 gives 41.
            int primeiroRegistro = (tamanhoPagina * (pagina - 1)) + 1;
            // Every SQL row repeats the same TotalRecords, so reading it from the first row is
            // enough; when HasItems is false, the total falls back to Numero.ZERO.
            int totalRegistros = docs.HasItems() ? (int)docs[0].TotalRecords : Numero.ZERO;

            PageMessage<InvoiceCapaAntecipaContract> retorno = new PageMessage<InvoiceCapaAntecipaContract>(primeiroRegistro, tamanhoPagina, totalRegistros, docs, pagina);

            return retorno;
        }

        /// <summary>
        /// Builds the installment list from two sources. It takes eligible payables of the given
        /// origin documents, replacing consolidated ones with the anticipation payable where one
        /// exists. It then appends the consolidation payables that correspond to page rows.
        /// </summary>
        private IList<InvoicePagamentoAntecipaContract> _ObterContaPagarAntecipa(int[] oidDocumento, int[] oidContaConsolidacao, int[] tiposImpostos, int oidDocumentoOrigemPagarFiltrado)
        {
            ContaPagar cp = null;
            InvoicePagamentoAntecipaContract pagamentoContrato = null;
            Categoria categoriaAlias = null;
            Categoria tipoDocAlias = null;

            // These filters repeat the payable conditions of the SQL so that installments agree
            // with the rows selected. Here, however, both Consolidado and Confirmado are accepted.
            var documentos = Session.QueryOver(() => cp)
                .JoinAlias(() => cp.Situacao, () => categoriaAlias)
                .JoinAlias(() => cp.TipoDocumento, () => tipoDocAlias)
                .WhereRestrictionOn(() => cp.OidDocumentoOrigem).IsIn(oidDocumento)
                .WhereRestrictionOn(() => cp.CodigoTipo).Not.IsIn((Array)tiposImpostos)
                .Where(() => cp.Situacao.Codigo == 2347)
                .Where(() => cp.OidGrupoDeBorderoAPagar <= 7)
                .Where(() => (cp.CodigoSituacaoPrevisao == (int)SituacaoPrevisao.Consolidado || cp.CodigoSituacaoPrevisao == (int)SituacaoPrevisao.Confirmado))
                .Where(() => cp.Valor > 0);

            // When a document id was requested but is not one of the origin documents on the page,
            // it is taken as a payable Oid, mirroring the SQL's CP.OID alternative. Where adds to
            // the same QueryOver, so the return value need not be reassigned.
            if (oidDocumentoOrigemPagarFiltrado > Numero.SETE
                && !oidDocumento.Contains(oidDocumentoOrigemPagarFiltrado))
                documentos.Where(() => cp.Oid == oidDocumentoOrigemPagarFiltrado);

            // This ordering drives the installment numbers that ListarInvoicesAntecipa assigns.
            IList<InvoicePagamentoAntecipaContract> cps =
                documentos
                    .OrderBy(() => cp.OidDocumentoOrigem).Asc
                    .OrderBy(() => cp.DataVencimento).Asc
                    .SelectList(lista => lista
                        .Select(() => cp.Oid).WithAlias(() => pagamentoContrato.Oid)
                        .Select(() => cp.CodigoItem).WithAlias(() => pagamentoContrato.CodigoItem)
                        .Select(() => cp.DataVencimento).WithAlias(() => pagamentoContrato.DataVencimento)
                        .Select(() => cp.Valor).WithAlias(() => pagamentoContrato.Valor)
                        .Select(() => cp.DataPagamento).WithAlias(() => pagamentoContrato.DataPagamento)
                        .Select(() => cp.ValorPago).WithAlias(() => pagamentoContrato.ValorPagamento)
                        .Select(() => tipoDocAlias.Nome).WithAlias(() => pagamentoContrato.TipoDocumento)
                        .Select(() => categoriaAlias.Nome).WithAlias(() => pagamentoContrato.Situacao)
                        .Select(() => cp.CodigoDeBarra).WithAlias(() => pagamentoContrato.CodigoDeBarra)
                        .Select(() => cp.OidDocumentoOrigem).WithAlias(() => pagamentoContrato.OidDocumentoOrigem)
                        .Select(() => cp.CodigoSituacaoPrevisao).WithAlias(() => pagamentoContrato.CodigoSituacaoPrevisao)
                        .Select(() => cp.AtualizadoEm).WithAlias(() => pagamentoContrato.AtualizadoEm)
                    )
                    .TransformUsing(new AliasToBeanResultTransformer(typeof(InvoicePagamentoAntecipaContract)))
                    .ReadOnly()
                    .List<InvoicePagamentoAntecipaContract>();

            var lstContas = new List<InvoicePagamentoAntecipaContract>();

            foreach (InvoicePagamentoAntecipaContract conta in cps)
            {
                var contaRealPaga = conta;
                // Consolidated installments are looked up one by one, so each one costs an
                // anticipation query and, when it is found, a charge query.
                if (conta.CodigoSituacaoPrevisao == int.Parse(EnumHelper.GetItemValue(SituacaoPrevisao.Consolidado)))
                {
                    var cpAntecipacao = ObterContaPagarCriadoAntecipacao(conta.Oid);

                    if (cpAntecipacao != null)
                    {
                        // The charge is read with the anticipation payable's own Oid. This must
                        // happen before the next line overwrites Oid with the original
                        // installment's.
                        var encargo = Encargo.Repository.SelectQuery<Encargo>(e => e.OidItem == cpAntecipacao.Oid && e.OidTipo == 39987).Take(1).SingleOrDefault();
                        // Keeping the original Oid and origin makes the replacement land on the
                        // same page row and be matched by the payment and tax lookups.
                        cpAntecipacao.Oid = conta.Oid;
                        cpAntecipacao.OidDocumentoOrigem = conta.OidDocumentoOrigem;
                        cpAntecipacao.ValorDesconto = encargo?.Valor ?? 0;
                        cpAntecipacao.ValorLiquido = cpAntecipacao.Valor - cpAntecipacao.ValorDesconto;
                        cpAntecipacao.AtualizadoEm = cpAntecipacao.AtualizadoEm;

                        contaRealPaga = cpAntecipacao;

                    }
                }
                // Either the original installment or its anticipation replacement is added, never
                // both.
                lstContas.Add(contaRealPaga);
            }

            // Here the match is on the payable Oid rather than the origin, and only Confirmado is
            // accepted. CodigoSituacaoPrevisao is not projected.
            if (oidContaConsolidacao.Count() > 0)
            {
                // cp.Oid is projected into OidDocumentoOrigem so that ListarInvoicesAntecipa,
                // which matches on the row's Oid, attaches each of these payables to its own
                // consolidation row.
                IList<InvoicePagamentoAntecipaContract> contasConsolidacao =
                    Session.QueryOver(() => cp)
                        .JoinAlias(() => cp.Situacao, () => categoriaAlias)
                        .JoinAlias(() => cp.TipoDocumento, () => tipoDocAlias)
                        .WhereRestrictionOn(() => cp.Oid).IsIn(oidContaConsolidacao)
                        .Where(() => cp.Situacao.Codigo == 2347)
                        .Where(() => cp.CodigoSituacaoPrevisao == (int)SituacaoPrevisao.Confirmado)
                        .Where(() => cp.OidGrupoDeBorderoAPagar <= 7)
                        .Where(() => cp.Valor > 0)
                        .WhereRestrictionOn(() => cp.CodigoTipo).Not.IsIn(tiposImpostos)
                        .OrderBy(() => cp.OidDocumentoOrigem).Asc
                        .OrderBy(() => cp.DataVencimento).Asc
                        .SelectList(lista => lista
                            .Select(() => cp.Oid).WithAlias(() => pagamentoContrato.Oid)
                            .Select(() => cp.CodigoItem).WithAlias(() => pagamentoContrato.CodigoItem)
                            .Select(() => cp.DataVencimento).WithAlias(() => pagamentoContrato.DataVencimento)
                            .Select(() => cp.Valor).WithAlias(() => pagamentoContrato.Valor)
                            .Select(() => cp.DataPagamento).WithAlias(() => pagamentoContrato.DataPagamento)
                            .Select(() => cp.ValorPago).WithAlias(() => pagamentoContrato.ValorPagamento)
                            .Select(() => tipoDocAlias.Nome).WithAlias(() => pagamentoContrato.TipoDocumento)
                            .Select(() => categoriaAlias.Nome).WithAlias(() => pagamentoContrato.Situacao)
                            .Select(() => cp.CodigoDeBarra).WithAlias(() => pagamentoContrato.CodigoDeBarra)
                            .Select(() => cp.Oid).WithAlias(() => pagamentoContrato.OidDocumentoOrigem)
                            .Select(() => cp.AtualizadoEm).WithAlias(() => pagamentoContrato.AtualizadoEm)
                        )
                        .TransformUsing(new AliasToBeanResultTransformer(typeof(InvoicePagamentoAntecipaContract)))
                        .ReadOnly()
                        .List<InvoicePagamentoAntecipaContract>();

                foreach (var conta in contasConsolidacao)
                    lstContas.Add(conta);
            }

            return lstContas;
        }

        /// <summary>
        /// Finds a payable with situation code 39985 that shares a type-2439 act with the given
        /// payable, where that act has OidEstorno and OidDocDevolucao at or below Numero.SETE. If
        /// several qualify, the earliest due date wins. It returns null for an Oid at or below
        /// Numero.SETE or when nothing matches.
        /// </summary>
        public InvoicePagamentoAntecipaContract ObterContaPagarCriadoAntecipacao(int oidContaPagarConsolidada)
        {
            if (oidContaPagarConsolidada > Numero.SETE)
            {
                ContaPagar cp = null;
                AcaoFinanceira acao = null;
                AtoFinanceiro ato = null;

                InvoicePagamentoAntecipaContract pagamentoContrato = null;
                Categoria categoriaAlias = null;
                Categoria tipoDocAlias = null;
                // The subquery is correlated through acao.OidAtoFinanceiro, so it only requires
                // that the outer action's act also holds an action on the consolidated payable.
                QueryOver<AcaoFinanceira, AcaoFinanceira> AcaoAto = QueryOver.Of<AcaoFinanceira>()
                    .Where(a => a.ContaPagar.Oid == oidContaPagarConsolidada && a.OidAtoFinanceiro == acao.OidAtoFinanceiro)
                    .Select(a => 1);

                var cpAntecipacao = Session.QueryOver(() => acao)
                    .JoinAlias(() => acao.ContaPagar, () => cp)
                    .JoinAlias(() => acao.AtoFinanceiro, () => ato)

                    .JoinAlias(() => cp.Situacao, () => categoriaAlias)
                    .JoinAlias(() => cp.TipoDocumento, () => tipoDocAlias)

                    .Where(() => (int)ato.Tipo == 2439)
                    .Where(() => ato.OidEstorno <= Numero.SETE && ato.OidDocDevolucao <= Numero.SETE)
                    .Where(() => cp.CodigoSituacao == 39985)

                    .WithSubquery.WhereExists(AcaoAto)

                    .OrderBy(() => cp.DataVencimento).Asc
                    .SelectList(lista => lista
                        .Select(() => cp.Oid).WithAlias(() => pagamentoContrato.Oid)
                        .Select(() => cp.CodigoItem).WithAlias(() => pagamentoContrato.CodigoItem)
                        .Select(() => cp.DataVencimento).WithAlias(() => pagamentoContrato.DataVencimento)
                        .Select(() => cp.Valor).WithAlias(() => pagamentoContrato.Valor)
                        .Select(() => cp.DataPagamento).WithAlias(() => pagamentoContrato.DataPagamento)
                        .Select(() => cp.ValorPago).WithAlias(() => pagamentoContrato.ValorPagamento)
                        .Select(() => tipoDocAlias.Nome).WithAlias(() => pagamentoContrato.TipoDocumento)
                        .Select(() => categoriaAlias.Nome).WithAlias(() => pagamentoContrato.Situacao)
                        .Select(() => cp.CodigoDeBarra).WithAlias(() => pagamentoContrato.CodigoDeBarra)
                        .Select(() => cp.OidDocumentoOrigem).WithAlias(() => pagamentoContrato.OidDocumentoOrigem)
                        .Select(() => cp.CodigoSituacaoPrevisao).WithAlias(() => pagamentoContrato.CodigoSituacaoPrevisao)

                        .Select(() => cp.CodigoFornecedor).WithAlias(() => pagamentoContrato.OidFornecedor)
                        .Select(() => cp.CodigoRepresentante).WithAlias(() => pagamentoContrato.OidRepresentante)

                        .Select(() => cp.AtualizadoEm).WithAlias(() => pagamentoContrato.AtualizadoEm)
                    )
                    .TransformUsing(new AliasToBeanResultTransformer(typeof(InvoicePagamentoAntecipaContract)))
                    .ReadOnly()
                    .Take(1)
                    .SingleOrDefault<InvoicePagamentoAntecipaContract>();

                if (cpAntecipacao != null)
                    return cpAntecipacao;
            }

            return null;
        }

        /// <summary>
        /// Turns each input note of the given origin documents into a contract. Number and series
        /// are joined as "Numero-Serie". ValorLiquido starts equal to ValorTotal and
        /// ImpostosRetidos at 0, and ListarInvoicesAntecipa later adjusts both on the first note of
        /// a row.
        /// </summary>
        private IList<InvoiceNotaEntradaAntecipaContract> _CarregarNotasInvoice(int[] oidDocumento)
        {
            NotaFiscalEntrada notaFiscalEntradaAlias = null;

            IList<NotaFiscalEntrada> notaFiscalEntradaLista = Session.QueryOver(() => notaFiscalEntradaAlias)
                .WhereRestrictionOn(() => notaFiscalEntradaAlias.OidDocumentoOrigem).IsIn(oidDocumento)
                .ReadOnly()
                .List();

            IList<InvoiceNotaEntradaAntecipaContract> notaFiscalList = new List<InvoiceNotaEntradaAntecipaContract>();
            foreach (var notaFiscal in notaFiscalEntradaLista)
            {
                notaFiscalList.Add(
                    new InvoiceNotaEntradaAntecipaContract()
                    {
                        OidDocumentoOrigem = notaFiscal.OidDocumentoOrigem,
                        NumeroDeOrdem = notaFiscal.Codigo.ToString(),
                        Numero = notaFiscal.Numero.Trim() + "-" + notaFiscal.Serie.Trim(),
                        DataChegada = notaFiscal.DataChegada,
                        ChaveNFe = notaFiscal.ChaveNFe.Trim(),
                        Valor = (decimal)notaFiscal.ValorTotal,
                        ValorLiquido = (decimal)notaFiscal.ValorTotal,
                        ImpostosRetidos = 0
                    }
                );
            }
            return notaFiscalList;
        }


        /// <summary>
        /// Returns the notes behind consolidation rows and, as a side effect, fills
        /// OrigemConsolidacao on the rows passed in. When no row has an act, it returns an empty
        /// list and sets nothing.
        /// </summary>
        private IList<InvoiceNotaEntradaAntecipaContract> _CarregarNotasConsolidacaoInvoice(IList<InvoiceCapaAntecipaContract> documentos)
        {
            var notaFiscalList = new List<InvoiceNotaEntradaAntecipaContract>();

            // Distinct keeps an act shared by several rows from appearing twice in the IN list
            // built from these integer Oids.
            int[] oidAtoConsolidacao = documentos.Where(x => x.OidAtoConsolidacao > 0).Select(x => x.OidAtoConsolidacao).Distinct().ToArray();
            if (oidAtoConsolidacao.Count() > 0)
            {
                // The SQL keeps only payables whose Oid is below the act's Oid, so each source
                // payable of an act is read and the consolidated result is left out.
                var todosOidDocumentoOrigem = new List<int>();

                // Verifica cada conta envolvida em cada ato de consolidacao
                // Consulta todos os atos financeiros que possuem contas origem dentro da lista de contas enviada no response
                var atos = Session.CreateSQLQuery(
                    @"SELECT ATO.OID, CP.RDOCDEORIGEM, CP.OID
                        FROM CONTAAPAGAR_R CP (NOLOCK)
                         JOIN ACAOFINANCEIRA ACAO (NOLOCK) ON ACAO.RCONTA = CP.OID
                         JOIN ATOFINANCEIRO_R ATO (NOLOCK) ON ATO.OID = ACAO.RATOFINANCEIRO
                        WHERE ATO.OID IN (" + string.Join(",", oidAtoConsolidacao) + @")
                        AND CP.SITUACAOPREVISAO = 2
                        AND CP.OID < ATO.OID
                        AND CP.VALORNAMOEDA1 > 0
                        AND CP.RTIPO NOT IN (10896, 14670, 15013, 20039, 20040, 26382, 38063)").List();

                // Each row arrives as an object array of act Oid, origin Oid and payable Oid, in
                // the order of the SELECT list, and each column is cast to int.
                foreach (var ato in atos)
                {
                    int oidAto = (int)((object[])ato)[0];
                    int oidDocumentoOrigem = (int)((object[])ato)[1];
                    int oidContaConsolidacao = (int)((object[])ato)[2];

                    // This enumerable is lazy, so the Contains test below re-filters the documents
                    // on each pass.
                    var documentosConsolidacao = documentos.Where(x => x.OidAtoConsolidacao == oidAto);

                    // Preenche os documentos origem de cada consolidacao
                    foreach (var doc in documentos)
                    {
                        // Every row in the list gets an empty origin list on its first visit,
                        // including first-branch rows, as soon as the query returns any row.
                        if (doc.OrigemConsolidacao == null)
                            doc.OrigemConsolidacao = new List<int>();

                        // Only rows whose act is the one in the current result row receive its
                        // origins.
                        if (!documentosConsolidacao.Contains(doc))
                            continue;

                        // Origins at or below Numero.SETE add nothing.
                        if (oidDocumentoOrigem > Numero.SETE)
                        {
                            // Origin 9 marks a payable that was consolidated itself, so its
                            // origins are looked up recursively from that payable's Oid.
                            if (oidDocumentoOrigem == Numero.NOVE)
                                _CarregarOrigemConsolidacao(oidContaConsolidacao, doc.OrigemConsolidacao);
                            else
                                doc.OrigemConsolidacao.Add(oidDocumentoOrigem);

                            // The whole origin list is appended again for every result row, so
                            // this list holds repeats that the Distinct below removes.
                            todosOidDocumentoOrigem.AddRange(doc.OrigemConsolidacao);
                        }
                    }
                }

                NotaFiscalEntrada notaFiscalEntradaAlias = null;

                // Unlike _CarregarNotasInvoice, Numero here carries no series suffix.
                IList<NotaFiscalEntrada> notasDE = Session.QueryOver(() => notaFiscalEntradaAlias)
                .WhereRestrictionOn(() => notaFiscalEntradaAlias.OidDocumentoOrigem).IsIn(todosOidDocumentoOrigem.Distinct().ToArray())
                .Where(() => notaFiscalEntradaAlias.OidDocumentoOrigem > Numero.SETE)
                .ReadOnly()
                .List();

                foreach (var notaFiscal in notasDE)
                {
                    notaFiscalList.Add(
                        new InvoiceNotaEntradaAntecipaContract()
                        {
                            OidDocumentoOrigem = notaFiscal.OidDocumentoOrigem,
                            NumeroDeOrdem = notaFiscal.Codigo.ToString(),
                            Numero = notaFiscal.Numero.Trim(),
                            DataChegada = notaFiscal.DataChegada,
                            ChaveNFe = notaFiscal.ChaveNFe.Trim(),
                            Valor = (decimal)notaFiscal.ValorTotal,
                            ValorLiquido = (decimal)notaFiscal.ValorTotal,
                            ImpostosRetidos = 0
                        }
                    );
                }
            }

            return notaFiscalList;
        }

        /// <summary>
        /// Collects into origemConsolidacao the origin documents behind a consolidated payable,
        /// following chains of consolidations. Each call passes a source payable whose Oid is below
        /// its act's Oid, which is itself below the current payable's Oid. The Oid therefore
        /// strictly decreases, so the recursion ends.
        /// </summary>
        private void _CarregarOrigemConsolidacao(int oidContaPagar, List<int> origemConsolidacao)
        {
            // The inner SELECT finds acts holding an action on this payable with an Oid below it.
            // The outer query then lists those acts' source payables, whose Oids are below the
            // act's, sorted by origin.
            var atos = Session.CreateSQLQuery(
                "SELECT ATO.OID, CP.RDOCDEORIGEM, CP.OID " +
                "FROM CONTAAPAGAR_R CP (NOLOCK) " +
                    "JOIN ACAOFINANCEIRA ACAO (NOLOCK) ON ACAO.RCONTA = CP.OID " +
                    "JOIN ATOFINANCEIRO_R ATO (NOLOCK) ON ATO.OID = ACAO.RATOFINANCEIRO " +
                "WHERE ATO.OID IN (SELECT ACAO1.RATOFINANCEIRO FROM ACAOFINANCEIRA ACAO1 (NOLOCK) WHERE ACAO1.RCONTA = :oidContaPagar AND ACAO1.RATOFINANCEIRO < :oidContaPagar) " +
                    "AND CP.SITUACAOPREVISAO = 2 " +
                    "AND CP.OID < ATO.OID " +
                    "AND CP.VALORNAMOEDA1 > 0 " +
                    "AND CP.RTIPO NOT IN (10896, 14670, 15013, 20039, 20040, 26382, 38063) " +
                "ORDER BY CP.RDOCDEORIGEM")
            .SetInt64("oidContaPagar", oidContaPagar)
            .List();

            foreach (var ato in atos)
            {
                int oidDocumentoOrigem = (int)((object[])ato)[1];
                int oidContaConsolidacao = (int)((object[])ato)[2];

                // Origins above Numero.NOVE are real documents and are appended, with duplicates
                // possible. Origins equal to Numero.NOVE mark a further consolidated payable, and
                // any other value is skipped.
                if (oidDocumentoOrigem > Numero.NOVE)
                    origemConsolidacao.Add(oidDocumentoOrigem);
                else if (oidDocumentoOrigem == Numero.NOVE)
                {
                    _CarregarOrigemConsolidacao(oidContaConsolidacao, origemConsolidacao);
                }
            }
        }
    }

}
