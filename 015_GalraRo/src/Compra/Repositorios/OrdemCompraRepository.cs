/*
 * Reads purchase orders and their approval data with hand-written SQL run on the NHibernate
 * session, and maps result columns onto contract objects by alias. Most searches share one query
 * shape. An order's value is summed from its detail lines and matched to an ALCADA band through
 * the branch's scope. The result is then filtered to orders in situation 27459 that the user has
 * no tracking row on yet, within the configured minimum and maximum. The private builders in the
 * SQL region assemble that text, adding optional filters and a clause picked from the
 * PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA parameter. The public methods then bind the matching named
 * parameters. Attachment download goes through the Fenix integration rather than SQL.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NHibernate;
using GalraRo.Compra.Contratos;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Compra;
using GalraRo.Entidades.Comum;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Compra;
using GalraRo.Spring.Data.NHibernate;
using NHibernateTransformers = NHibernate.Transform.Transformers;

namespace GalraRo.Compra.Repositorios
{
    /// <summary>
    /// Runs every query on the Session it inherits, so the methods share that session's connection
    /// and transaction.
    /// </summary>
    public class OrdemCompraRepository : RepositoryBase<OrdemCompra>, IOrdemCompraRepository
    {
        private const string SqlPrincipal =
            " FROM\r\n" +
            "                                                   ORDEMDECOMPRA_R AS OC\r\n" +
            "                                                   INNER JOIN ITEM AS FORNECEDOR ON OC.RFORNECEDOR = FORNECEDOR.OID\r\n" +
            "                                                   INNER JOIN ITEM AS SOLICITANTE ON OC.RSOLICITANTE = SOLICITANTE.OID\r\n" +
            "                                                   INNER JOIN ITEM AS FILIAL ON OC.RFILIAL = FILIAL.OID\r\n" +
            "                                                   INNER JOIN (SELECT\r\n" +
            "                                                                   RORDEMDECOMPRA, SUM(FLOOR(QUANTIDADE * CUSTO * 100)) / 100 AS VALOR_OC\r\n" +
            "                                                               FROM\r\n" +
            "                                                                   (SELECT DO.RORDEMDECOMPRA, DS.RINSUMO, DS.RUNIDADE, SUM(DO.QUANTIDADE) AS QUANTIDADE, DO.CUSTO, (CASE WHEN DS.RINSUMO > 7 THEN '' ELSE DS.NOME END) AS NOME\r\n" +
            "                                                                   FROM DETALHEORDEM AS DO INNER JOIN DETALHESOLICITACAO AS DS ON DO.RDETALHESOLICITACAO = DS.OID\r\n" +
            "                                                                   WHERE (DO.OID > 7)\r\n" +
            "                                                                   GROUP BY DO.RORDEMDECOMPRA, DS.RINSUMO, DS.RUNIDADE, DO.CUSTO, (CASE WHEN DS.RINSUMO > 7 THEN '' ELSE DS.NOME END)) AS D\r\n" +
            "                                                               GROUP BY RORDEMDECOMPRA) AS T ON OC.OID = T.RORDEMDECOMPRA\r\n" +
            "                                                   INNER JOIN (SELECT\r\n" +
            "\t\t\t\t\t                                               ISNULL ((SELECT MAX(VALOR)\r\n" +
            "\t\t\t\t\t\t\t                                               FROM ALCADA AS alc\r\n" +
            "\t\t\t\t\t\t\t                                               WHERE (OID > 7) AND (RTIPO = a.RTIPO) AND (RITEM = a.RITEM) AND (VALOR < a.VALOR)), 0) AS valorinicial, VALOR AS valorfinal, VISTO, APROVACAO, RITEM\r\n" +
            "\t\t\t\t                                               FROM ALCADA AS a\r\n" +
            "\t\t\t\t                                               WHERE (OID > 7) AND (RTIPO = 38401)) AS alcada ON T.VALOR_OC > alcada.valorinicial AND T.VALOR_OC <= alcada.valorfinal AND alcada.RITEM = FILIAL.RESCOPO ";


        /// <summary>
        /// Checks the approval configuration in a fixed order and stops at the first failure with a
        /// DomainLayerException. It never returns false: callers get either true or an exception.
        /// The checks are ALCADA rows of type 38401, the role parameter, the minimum, the maximum,
        /// and minimum against maximum.
        /// </summary>
        public bool ValidaUsuarioLogadoEAlcada()
        {
            var query = Session.CreateSQLQuery("SELECT COUNT(RITEM) AS COUNT FROM ALCADA WHERE (OID > 7) AND (RTIPO = 38401)");
            // COUNT comes back as a single scalar, so UniqueResult<int> gives 0 when ALCADA has no
            // qualifying rows rather than null.
            var alcada = query.UniqueResult<int>();

            if (alcada == 0)
                throw new DomainLayerException(@"Tabela ""Alçada"" não está configurada.");

            var tipo = Parametro.Obter("PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA").ToInt64();
            // ToInt64 of a missing or unset parameter is treated as 0 here, which is why zero
            // means "not configured".
            if (tipo == 0)
                throw new DomainLayerException(@"Parâmetro ""Papel na aprovação da ordem de compra"" não está configurado.");

            var valorMinimo = Parametro.Obter("VALOR_MINIMO_PARA_APROVACAO_DE_OC").ToDouble();
            // A configured value of exactly 0 is indistinguishable from an unset one, so a zero
            // minimum is rejected.
            if (valorMinimo.Equals(0))
                throw new DomainLayerException(@"Parâmetro ""Valor mínimo para aprovação da ordem de compra"" não está configurado.");

            var valorMaximo = Parametro.Obter("VALOR_MAXIMO_PARA_APROVACAO_DE_OC").ToDouble();
            if (valorMaximo.Equals(0))
                throw new DomainLayerException(@"Parâmetro ""Valor máximo para aprovação da ordem de compra"" não está configurado.");

            // Only a strictly larger minimum fails; for example minimum 500 and maximum 500 passes
            // and the method returns true.
            if (valorMinimo > valorMaximo)
                throw new DomainLayerException(@"Parâmetro ""Valor mínimo para aprovação da ordem de compra"" é maior que o valor máximo.");

            return true;
        }

        /// <summary>
        /// Searches in two passes built from the same filters. A count query fills RowsCount, and a
        /// list query returns the rows. Each listed order then gets one extra query for its
        /// responsible names. The result is not paged: every matching row is returned, with
        /// PageSize and ActualPage left at 0.
        /// </summary>
        public PageMessage<OrdemCompraContract> PesquisarOrdemCompra(PesquisarOrdemCompraContract filtros)
        {
            // When the role parameter is neither 38398 nor 38399 this is 0, and the "user has not
            // acted yet" subquery then looks for tracking rows of type 0.
            var tipoAcompanhamento = ObterTipoAcompanhamento();
            var valorMinimo = Parametro.Obter("VALOR_MINIMO_PARA_APROVACAO_DE_OC").ToDouble();
            var valorMaximo = Parametro.Obter("VALOR_MAXIMO_PARA_APROVACAO_DE_OC").ToDouble();

            // The count and the list share the same WHERE text, so RowsCount reflects the same set
            // of orders the second query lists.
            var sql = SqlQuantidadeDeOrdemCompra(filtros);
            var query = Session.CreateSQLQuery(sql);
            // usuarioId appears twice in the SQL (tracking check and UTILIZACAO check), and one
            // binding fills both occurrences.
            query.SetInt64("usuarioId", filtros.UsuarioId);
            query.SetInt64("tipoAcompanhamento", tipoAcompanhamento);
            query.SetDouble("valorMinimo", valorMinimo);
            query.SetDouble("valorMaximo", valorMaximo);
            // Each optional parameter is bound only when SqlQuantidadeDeOrdemCompra added its
            // clause under the same HasValue test. The two sets of tests must stay in step,
            // because NHibernate fails when a named parameter is left unbound or is absent from
            // the SQL.
            if (filtros.Solicitante.HasValue)
                query.SetInt64("solicitante", filtros.Solicitante.Value);
            if (filtros.Fornecedor.HasValue)
                query.SetInt64("fornecedor", filtros.Fornecedor.Value);
            if (filtros.Filial.HasValue)
                query.SetInt64("filial", filtros.Filial.Value);
            // .Date drops the time of day, so both date bounds compare OC.DATA against midnight of
            // the chosen day.
            if (filtros.DataInicial.HasValue)
                query.SetDateTime("dataInicial", filtros.DataInicial.Value.Date);
            if (filtros.DataFinal.HasValue)
                query.SetDateTime("dataFinal", filtros.DataFinal.Value.Date);

            var rowsCount = query.UniqueResult<int>();

            // A new query object is created for the list, so every parameter has to be bound again
            // exactly as for the count.
            sql = SqlPesquisarOrdemCompra(filtros);
            query = Session.CreateSQLQuery(sql);
            query.SetInt64("usuarioId", filtros.UsuarioId);
            query.SetInt64("tipoAcompanhamento", tipoAcompanhamento);
            query.SetDouble("valorMinimo", valorMinimo);
            query.SetDouble("valorMaximo", valorMaximo);
            if (filtros.Solicitante.HasValue)
                query.SetInt64("solicitante", filtros.Solicitante.Value);
            if (filtros.Fornecedor.HasValue)
                query.SetInt64("fornecedor", filtros.Fornecedor.Value);
            if (filtros.Filial.HasValue)
                query.SetInt64("filial", filtros.Filial.Value);
            if (filtros.DataInicial.HasValue)
                query.SetDateTime("dataInicial", filtros.DataInicial.Value.Date);
            if (filtros.DataFinal.HasValue)
                query.SetDateTime("dataFinal", filtros.DataFinal.Value.Date);
            // AliasToBean fills OrdemCompraContract properties whose names equal the SQL column
            // aliases (Visto, OIDOrdemCompra, ValorOrdemCompra and so on). Renaming an alias in
            // SqlPesquisarOrdemCompra needs the matching property.
            query.SetResultTransformer(NHibernateTransformers.AliasToBean(typeof(OrdemCompraContract)));
            var ordens = query.List<OrdemCompraContract>();

            // This issues one query per order, so a search returning N orders runs N+2 statements
            // in total. Orders without an OID are skipped and keep their ResponsavelOrdemCompra as
            // mapped.
            foreach (var ordem in ordens.Where(ordem => ordem.OIDOrdemCompra.HasValue))
            {
                sql = PesquisarResponsaveis();
                query = Session.CreateSQLQuery(sql);
                if (!ordem.OIDOrdemCompra.HasValue)
                    continue;

                // Binds the current order's OID into the RPAPEL 22507 lookup from
                // PesquisarResponsaveis.
                query.SetInt64("ordemCompraOid", ordem.OIDOrdemCompra.Value);
                var responsaveis = query.List<string>();

                // Names are joined in the order the database returns them, for example two
                // responsibles give "X; Y", and an order with none gets an empty string rather
                // than null.
                ordem.ResponsavelOrdemCompra = responsaveis.Count == 0 ? "" : string.Join("; ", responsaveis);
            }

            return new PageMessage<OrdemCompraContract>
            {
                RowsCount = rowsCount,
                PageSize = 0,
                ActualPage = 0,
                Entities = ordens
            };
        }

        /// <summary>
        /// Returns the Visto and Aprovacao of the ALCADA band that this order's value falls into
        /// for its branch scope. The query has no status, user or min/max filters. When the order
        /// does not exist or its value lies above every band of that scope, no row comes back and
        /// the result is null.
        /// </summary>
        public AlcadaContract PesquisarOrdemCompraComAlcadaPorOid(int ordemCompraOid)
        {
            var sql = PesquisarOrdemCompraComAlcadaPorOid();
            var query = Session.CreateSQLQuery(sql);

            // The int OID is widened to Int64 to match how every other OID parameter is bound in
            // this class.
            query.SetInt64("ordemCompraOid", ordemCompraOid);

            query.SetResultTransformer(NHibernateTransformers.AliasToBean(typeof(AlcadaContract)));
            // UniqueResult expects at most one row, so overlapping bands that both match the
            // order's value would make this call fail.
            return query.UniqueResult<AlcadaContract>();
        }

        /// <summary>
        /// Counts the ACOMPANHAMENTO rows of the given type recorded against the order, whoever
        /// recorded them.
        /// </summary>
        public int ObterQuantidadeVistoOuAutorizacao(int ordemCompraOid, int tipoAcompanhamento)
        {
            var query = Session.CreateSQLQuery("SELECT COUNT(RITEM) AS COUNT FROM ACOMPANHAMENTO WHERE RITEM = :ordemCompraOid AND RTIPO = :tipoAcompanhamento");
            query.SetInt64("ordemCompraOid", ordemCompraOid);
            query.SetInt64("tipoAcompanhamento", tipoAcompanhamento);

            var quantidade = query.UniqueResult<int>();

            return quantidade;
        }

        /// <summary>
        /// True when the user has any tracking row on the order whose type is not 7. Rows of type 7
        /// are ignored, so they alone never make this true.
        /// </summary>
        public bool TeveRegistroDoUsuarioLogado(int ordemCompraOid, int usuarioId)
        {
            var query = Session.CreateSQLQuery("SELECT COUNT(RITEM) AS COUNT FROM ACOMPANHAMENTO WHERE RTIPO != 7 AND RITEM = :ordemCompraOid AND RUSUARIO = :usuarioId");
            query.SetInt64("ordemCompraOid", ordemCompraOid);
            query.SetInt64("usuarioId", usuarioId);

            var quantidade = query.UniqueResult<int>();

            return quantidade != 0;
        }

        /// <summary>
        /// Returns the order value computed by the ObterValor SQL: per-group quantity times cost
        /// truncated to cents, then summed.
        /// </summary>
        public decimal ObterValor(int ordemCompraOid)
        {
            var sql = ObterValor();
            var query = Session.CreateSQLQuery(sql);
            query.SetInt64("ordemCompraOid", ordemCompraOid);

            return query.UniqueResult<decimal>();
        }

        /// <summary>
        /// Lists one row per order detail line with the insumo's own unit, the unit requested on
        /// the detail line and its external code. The INNER JOIN on PRODUTOCAD drops insumos whose
        /// CODIGOEXTERNO has no matching product. The column aliased QuantidadeRecebida holds the
        /// quantity still outstanding. For example 10 ordered with 4 received gives 6, and a NULL
        /// received amount counts as 0, giving 10.
        /// </summary>
        public IEnumerable<FatorDeConversaoContract> ObterListaDeProdutos(int ordemCompraOid)
        {
            const string sql =
                @"SELECT
	                        I.OID AS OIDInsumo,
	                        I.RUNIDADE AS OIDUnidadeInsumo,
	                        DS.RUNIDADE AS OIDUnidadeConverter,
	                        I.CODIGOEXTERNO AS CodPro,
	                        DO.QUANTIDADE - ISNULL(DO.QUANTIDADERECEBIDA, 0) AS QuantidadeRecebida
                        FROM ORDEMDECOMPRA_R AS OC
	                        INNER JOIN DETALHEORDEM AS DO ON OC.OID = DO.RORDEMDECOMPRA
	                        INNER JOIN DETALHESOLICITACAO AS DS ON DO.RDETALHESOLICITACAO = DS.OID
	                        INNER JOIN INSUMO AS I ON DS.RINSUMO = I.OID
	                        INNER JOIN PRODUTOCAD AS P ON I.CODIGOEXTERNO = P.codpro
                        WHERE
	                        (OC.OID = :ordemCompraOid)";

            var query = Session.CreateSQLQuery(sql);
            query.SetInt64("ordemCompraOid", ordemCompraOid);

            // Aliases must match FatorDeConversaoContract property names for AliasToBean to fill
            // them.
            query.SetResultTransformer(NHibernateTransformers.AliasToBean(typeof(FatorDeConversaoContract)));
            return query.List<FatorDeConversaoContract>();
        }

        /// <summary>
        /// Looks up the conversion factor for an insumo from its own unit to the requested unit. It
        /// falls back to 1 when no CONVERSAO row exists, so callers multiplying by the result leave
        /// the quantity unchanged in that case.
        /// </summary>
        public decimal ObterFator(int oidInsumo, int oidUnidadeInsumo, int oidUnidadeConverter)
        {
            const string sql = @"SELECT C.FATOR FROM CONVERSAO C
                        WHERE C.OID > 7 
	                        AND RITEM = :oidInsumo
                            AND RBASE = :oidUnidadeInsumo
	                        AND RDESTINO = :oidUnidadeConverter
                        ORDER BY RITEM DESC";

            var query = Session.CreateSQLQuery(sql);
            query.SetInt64("oidInsumo", oidInsumo);
            query.SetInt64("oidUnidadeInsumo", oidUnidadeInsumo);
            query.SetInt64("oidUnidadeConverter", oidUnidadeConverter);
            // All matching rows are read, and only the first one returned is used.
            var fatores = query.List<decimal>();

            // The Count check handles the empty list before FirstOrDefault, so the 1 fallback is
            // what callers see instead of decimal's default 0.
            return fatores.Count == 0 ? 1 : fatores.FirstOrDefault();
        }

        /// <summary>
        /// Lists the order's attachments whose external item still has DADOTEXTO content. NOLOCK
        /// hints let the read see uncommitted rows and avoid blocking on writers.
        /// </summary>
        public IEnumerable<ListaDeAnexosContract> ObterListaDeAnexos(int ordemCompraOid)
        {
            const string sql =
                @"SELECT
	                                 AN.OID AS Oid,
	                                 IT.CODIGO AS NomeArquivo,
	                                 it.atualizadoem AS AtualizadoEm
                                 FROM
	                                 ANEXO_R AN (NOLOCK)
	                                 JOIN ITEMEXTERNO_R IT (NOLOCK) ON IT.OID = AN.RANEXO
                                 WHERE AN.OID > 7 
	                                 AND IT.OID > 7
	                                 AND IT.DADOTEXTO IS NOT NULL
	                                 AND AN.RITEM = :ordemCompraOid";

            var query = Session.CreateSQLQuery(sql);
            query.SetInt64("ordemCompraOid", ordemCompraOid);

            // AliasToBean maps Oid, NomeArquivo and AtualizadoEm onto ListaDeAnexosContract; the
            // aliases and property names must agree.
            query.SetResultTransformer(NHibernateTransformers.AliasToBean(typeof(ListaDeAnexosContract)));
            var listaDeAnexos = query.List<ListaDeAnexosContract>();

            return listaDeAnexos;
        }

        /// <summary>
        /// Fetches an attachment's bytes through the Fenix Anexo object, which resolves the OID to
        /// a file path under FenixConfig.CaminhoArquivos. Failures reported by Fenix become
        /// DomainLayerException messages.
        /// </summary>
        public byte[] ObterAnexo(int anexoOid)
        {
            // Ensures the folder passed to Anexo.Obter exists before the call.
            if (!Directory.Exists(FenixConfig.CaminhoArquivos))
                Directory.CreateDirectory(FenixConfig.CaminhoArquivos);

            var fenixContext = FenixSession.GetCurrent(true);
            // anexoTabela is dynamic, so Obter, LogUsuario and Log are resolved at run time and a
            // mismatch only shows up as a runtime binder error.
            dynamic anexoTabela = fenixContext.ObterInstancia("Anexo", false);
            string arquivoPath = anexoTabela.Obter(anexoOid, FenixConfig.CaminhoArquivos);

            // An empty path is checked first, so in that case the Fenix logs are not examined and
            // the fixed message is thrown instead.
            if (string.IsNullOrEmpty(arquivoPath))
                throw new DomainLayerException("Não foi encontrada uma imagem para essa nota.");

            // LogUsuario is checked before Log, so when both are set only the LogUsuario text
            // reaches the caller.
            if (!string.IsNullOrEmpty(anexoTabela.LogUsuario))
                throw new DomainLayerException(anexoTabela.LogUsuario);

            if (!string.IsNullOrEmpty(anexoTabela.Log))
                throw new DomainLayerException(anexoTabela.Log);

            // Returns null rather than throwing when Fenix returned a path but no file exists
            // there.
            return File.Exists(arquivoPath) ? File.ReadAllBytes(arquivoPath) : null;
        }

        /// <summary>
        /// Returns the distinct requesters of the orders the user would see in PesquisarOrdemCompra
        /// without optional filters. It uses the same tracking type, the same min/max values and
        /// the same role clause, ordered by name.
        /// </summary>
        public IEnumerable<SolicitanteContract> ObterSolicitantesParaOrdemDeCompra(int usuarioId)
        {
            var tipoAcompanhamento = ObterTipoAcompanhamento();
            var valorMinimo = Parametro.Obter("VALOR_MINIMO_PARA_APROVACAO_DE_OC").ToDouble();
            var valorMaximo = Parametro.Obter("VALOR_MAXIMO_PARA_APROVACAO_DE_OC").ToDouble();

            var sql = SqlSolicitantesParaOrdemDeCompra();
            var query = Session.CreateSQLQuery(sql);
            query.SetInt64("usuarioId", usuarioId);
            query.SetInt64("tipoAcompanhamento", tipoAcompanhamento);
            query.SetDouble("valorMinimo", valorMinimo);
            query.SetDouble("valorMaximo", valorMaximo);
            // AliasToBean fills SolicitanteContract from the Codigo and Nome aliases.
            query.SetResultTransformer(NHibernateTransformers.AliasToBean(typeof(SolicitanteContract)));
            var solicitantes = query.List<SolicitanteContract>();

            return solicitantes;
        }


        #region SQL

        /// <summary>
        /// Builds the count query whose WHERE must mirror SqlPesquisarOrdemCompra exactly,
        /// including the role clause and optional filters, so the count matches the list.
        /// </summary>
        private static string SqlQuantidadeDeOrdemCompra(PesquisarOrdemCompraContract filtros)
        {
            // The T subquery groups detail lines by order, insumo, unit, cost and (for RINSUMO not
            // above 7) name, and sums their quantities. It then truncates each group's quantity
            // times cost to cents and adds them up. For example, quantity 3 at cost 1.235 gives
            // 370.5, floored to 370, which is 3.70. The alcada subquery gives each ALCADA row of
            // type 38401 a lower bound equal to the next smaller VALOR in the same scope, or 0.
            // Rows 1000 and 5000 thus form bands (0,1000] and (1000,5000]. An order of 3000 joins
            // the second band, and one of 6000 joins none and disappears.
            var sql =
                @"SELECT
                            COUNT (OC.OID) AS COUNT FROM
                                                   ORDEMDECOMPRA_R AS OC
                                                   INNER JOIN ITEM AS FORNECEDOR ON OC.RFORNECEDOR = FORNECEDOR.OID
                                                   INNER JOIN ITEM AS SOLICITANTE ON OC.RSOLICITANTE = SOLICITANTE.OID
                                                   INNER JOIN ITEM AS FILIAL ON OC.RFILIAL = FILIAL.OID
                                                   INNER JOIN (SELECT
                                                                   RORDEMDECOMPRA, SUM(FLOOR(QUANTIDADE * CUSTO * 100)) / 100 AS VALOR_OC
                                                               FROM
                                                                   (SELECT DO.RORDEMDECOMPRA, DS.RINSUMO, DS.RUNIDADE, SUM(DO.QUANTIDADE) AS QUANTIDADE, DO.CUSTO, (CASE WHEN DS.RINSUMO > 7 THEN '' ELSE DS.NOME END) AS NOME
                                                                   FROM DETALHEORDEM AS DO INNER JOIN DETALHESOLICITACAO AS DS ON DO.RDETALHESOLICITACAO = DS.OID
                                                                   WHERE (DO.OID > 7)
                                                                   GROUP BY DO.RORDEMDECOMPRA, DS.RINSUMO, DS.RUNIDADE, DO.CUSTO, (CASE WHEN DS.RINSUMO > 7 THEN '' ELSE DS.NOME END)) AS D
                                                               GROUP BY RORDEMDECOMPRA) AS T ON OC.OID = T.RORDEMDECOMPRA
                                                   INNER JOIN (SELECT
					                                               ISNULL ((SELECT MAX(VALOR)
							                                               FROM ALCADA AS alc
							                                               WHERE (OID > 7) AND (RTIPO = a.RTIPO) AND (RITEM = a.RITEM) AND (VALOR < a.VALOR)), 0) AS valorinicial, VALOR AS valorfinal, VISTO, APROVACAO, RITEM
				                                               FROM ALCADA AS a
				                                               WHERE (OID > 7) AND (RTIPO = 38401)) AS alcada ON T.VALOR_OC > alcada.valorinicial AND T.VALOR_OC <= alcada.valorfinal AND alcada.RITEM = FILIAL.RESCOPO WHERE
                            (OC.OID > 7)
                            AND (OC.RSITUACAO = 27459)
	                        AND ((SELECT COUNT(OID) AS COUNT
		                        FROM
			                        ACOMPANHAMENTO
		                        WHERE
			                        RITEM = OC.OID
			                        AND RUSUARIO = :usuarioId
			                        AND RTIPO = :tipoAcompanhamento) = 0)
                            AND T.VALOR_OC >= :valorMinimo
	                        AND T.VALOR_OC <= :valorMaximo
                            AND EXISTS(SELECT 1 FROM UTILIZACAO WHERE UTILIZACAO.RUTILIZADO = FILIAL.OID and UTILIZACAO.ritem = :usuarioId)";

            // The role parameter is read again here, so each search reads it several times (here,
            // in the list builder and in ObterTipoAcompanhamento).
            var tipo = Parametro.Obter("PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA").ToInt64();
            // Role 38398 keeps orders whose type-38441 tracking count is still below the band's
            // VISTO. For example, with VISTO 2 an order with one such row stays and one with two
            // is dropped.
            if (tipo == 38398)
            {
                sql += @" AND ((SELECT COUNT(OID) AS COUNT
                                FROM
                                    ACOMPANHAMENTO
                                WHERE
                                    RITEM = OC.OID
                                    AND RTIPO = 38441) < alcada.VISTO)";
            }
            else if (tipo == 38399)
            {
                sql += @" AND ((SELECT COUNT(OID) AS COUNT
                                FROM
                                    ACOMPANHAMENTO
                                WHERE
                                    RITEM = OC.OID
                                    AND RTIPO = 38441) >= alcada.VISTO)";
            }

            // The optional filters are appended under the same HasValue tests used when binding,
            // and each adds one named parameter.
            if (filtros.Solicitante.HasValue)
                sql += @" AND SOLICITANTE.OID = :solicitante";

            if (filtros.Fornecedor.HasValue)
                sql += @" AND FORNECEDOR.OID = :fornecedor";

            if (filtros.Filial.HasValue)
                sql += @" AND FILIAL.OID = :filial";

            if (filtros.DataInicial.HasValue)
                sql += @" AND OC.DATA >= :dataInicial";

            if (filtros.DataFinal.HasValue)
                sql += @" AND OC.DATA <= :dataFinal";

            return sql;
        }

        /// <summary>
        /// Builds the list query: same FROM and WHERE as SqlQuantidadeDeOrdemCompra plus the
        /// selected columns. Any change to the filters must be repeated in both builders and in
        /// SqlSolicitantesParaOrdemDeCompra.
        /// </summary>
        private static string SqlPesquisarOrdemCompra(PesquisarOrdemCompraContract filtros)
        {
            // Each column alias names the OrdemCompraContract property that AliasToBean will set.
            var sql =
                @"SELECT
                            alcada.VISTO AS Visto,
	                        alcada.APROVACAO AS Aprovacao,
                            OC.OID AS OIDOrdemCompra,
                            OC.NOME AS NumeroOrdemCompra,
                            OC.OBSERVACAO AS ObservacaoOrdemCompra,
                            T.VALOR_OC AS ValorOrdemCompra,
                            SOLICITANTE.NOME AS SolicitanteOrdemCompra,
                            OC.DATA AS DataOrdemCompra,
                            FORNECEDOR.NOME AS FornecedorOrdemCompra,
                            FILIAL.NOME AS FilialOrdemCompra,
                            OC.PREVISAOFATURAMENTO AS DataFaturamentoOrdemCompra FROM
                                                   ORDEMDECOMPRA_R AS OC
                                                   INNER JOIN ITEM AS FORNECEDOR ON OC.RFORNECEDOR = FORNECEDOR.OID
                                                   INNER JOIN ITEM AS SOLICITANTE ON OC.RSOLICITANTE = SOLICITANTE.OID
                                                   INNER JOIN ITEM AS FILIAL ON OC.RFILIAL = FILIAL.OID
                                                   INNER JOIN (SELECT
                                                                   RORDEMDECOMPRA, SUM(FLOOR(QUANTIDADE * CUSTO * 100)) / 100 AS VALOR_OC
                                                               FROM
                                                                   (SELECT DO.RORDEMDECOMPRA, DS.RINSUMO, DS.RUNIDADE, SUM(DO.QUANTIDADE) AS QUANTIDADE, DO.CUSTO, (CASE WHEN DS.RINSUMO > 7 THEN '' ELSE DS.NOME END) AS NOME
                                                                   FROM DETALHEORDEM AS DO INNER JOIN DETALHESOLICITACAO AS DS ON DO.RDETALHESOLICITACAO = DS.OID
                                                                   WHERE (DO.OID > 7)
                                                                   GROUP BY DO.RORDEMDECOMPRA, DS.RINSUMO, DS.RUNIDADE, DO.CUSTO, (CASE WHEN DS.RINSUMO > 7 THEN '' ELSE DS.NOME END)) AS D
                                                               GROUP BY RORDEMDECOMPRA) AS T ON OC.OID = T.RORDEMDECOMPRA
                                                   INNER JOIN (SELECT
					                                               ISNULL ((SELECT MAX(VALOR)
							                                               FROM ALCADA AS alc
							                                               WHERE (OID > 7) AND (RTIPO = a.RTIPO) AND (RITEM = a.RITEM) AND (VALOR < a.VALOR)), 0) AS valorinicial, VALOR AS valorfinal, VISTO, APROVACAO, RITEM
				                                               FROM ALCADA AS a
				                                               WHERE (OID > 7) AND (RTIPO = 38401)) AS alcada ON T.VALOR_OC > alcada.valorinicial AND T.VALOR_OC <= alcada.valorfinal AND alcada.RITEM = FILIAL.RESCOPO WHERE
                            (OC.OID > 7)
                            AND (OC.RSITUACAO = 27459)
	                        AND ((SELECT COUNT(OID) AS COUNT
		                        FROM
			                        ACOMPANHAMENTO
		                        WHERE
			                        RITEM = OC.OID
			                        AND RUSUARIO = :usuarioId
			                        AND RTIPO = :tipoAcompanhamento) = 0)
                            AND T.VALOR_OC >= :valorMinimo
	                        AND T.VALOR_OC <= :valorMaximo
                            AND EXISTS(SELECT 1 FROM UTILIZACAO WHERE UTILIZACAO.RUTILIZADO = FILIAL.OID and UTILIZACAO.ritem = :usuarioId)";

            // Same role clause as in the count builder; the two branches must stay identical for
            // RowsCount to match.
            var tipo = Parametro.Obter("PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA").ToInt64();
            if (tipo == 38398)
            {
                sql += @" AND ((SELECT COUNT(OID) AS COUNT
                                FROM
                                    ACOMPANHAMENTO
                                WHERE
                                    RITEM = OC.OID
                                    AND RTIPO = 38441) < alcada.VISTO)";
            }
            else if (tipo == 38399)
            {
                sql += @" AND ((SELECT COUNT(OID) AS COUNT
                                FROM
                                    ACOMPANHAMENTO
                                WHERE
                                    RITEM = OC.OID
                                    AND RTIPO = 38441) >= alcada.VISTO)";
            }

            if (filtros.Solicitante.HasValue)
                sql += @" AND SOLICITANTE.OID = :solicitante";

            if (filtros.Fornecedor.HasValue)
                sql += @" AND FORNECEDOR.OID = :fornecedor";

            if (filtros.Filial.HasValue)
                sql += @" AND FILIAL.OID = :filial";

            if (filtros.DataInicial.HasValue)
                sql += @" AND OC.DATA >= :dataInicial";

            if (filtros.DataFinal.HasValue)
                sql += @" AND OC.DATA <= :dataFinal";

            // SQL Server allows the SELECT alias NumeroOrdemCompra in ORDER BY, so this sorts by
            // OC.NOME.
            sql += @" ORDER BY NumeroOrdemCompra";

            return sql;
        }

        /// <summary>
        /// Builds the single-order band query. It joins the branch through PESSOA_R instead of ITEM
        /// and keeps only the OID condition, so it returns the band even for orders the search
        /// would filter out.
        /// </summary>
        private static string PesquisarOrdemCompraComAlcadaPorOid()
        {
            var sql =
                @"SELECT
	                                 alcada.VISTO AS Visto,
	                                 alcada.APROVACAO AS Aprovacao
                                 FROM
	                                 ORDEMDECOMPRA_R AS OC
	                                 INNER JOIN PESSOA_R AS FILIAL ON OC.RFILIAL = FILIAL.OID
	                                 INNER JOIN (SELECT RORDEMDECOMPRA, SUM(FLOOR(QUANTIDADE * CUSTO * 100)) / 100 AS VALOR_OC
				                                 FROM
					                                 (SELECT DO.RORDEMDECOMPRA, DS.RINSUMO, DS.RUNIDADE, SUM(DO.QUANTIDADE) AS QUANTIDADE, DO.CUSTO, (CASE WHEN DS.RINSUMO > 7 THEN '' ELSE DS.NOME END) AS NOME
					                                 FROM DETALHEORDEM AS DO INNER JOIN DETALHESOLICITACAO AS DS ON DO.RDETALHESOLICITACAO = DS.OID
					                                 WHERE (DO.OID > 7)
					                                 GROUP BY DO.RORDEMDECOMPRA, DS.RINSUMO, DS.RUNIDADE, DO.CUSTO, (CASE WHEN DS.RINSUMO > 7 THEN '' ELSE DS.NOME END)) AS D
				                                 GROUP BY RORDEMDECOMPRA) AS T ON OC.OID = T.RORDEMDECOMPRA
	                                 INNER JOIN (SELECT
					                                 ISNULL ((SELECT MAX(VALOR)
							                                 FROM ALCADA AS alc
							                                 WHERE (OID > 7) AND (RTIPO = a.RTIPO) AND (RITEM = a.RITEM) AND (VALOR < a.VALOR)), 0) AS valorinicial, VALOR AS valorfinal, VISTO, APROVACAO, RITEM
				                                 FROM ALCADA AS a
				                                 WHERE (OID > 7) AND (RTIPO = 38401)) AS alcada ON T.VALOR_OC > alcada.valorinicial AND T.VALOR_OC <= alcada.valorfinal AND alcada.RITEM = FILIAL.RESCOPO
                                 WHERE
	                                 (OC.OID = :ordemCompraOid)";

            return sql;
        }

        /// <summary>
        /// Builds the order value query using the same truncated-to-cents sum as the searches. An
        /// order with no detail lines above OID 7 has no T row, so the query returns no row.
        /// </summary>
        private static string ObterValor()
        {
            const string sql = @"SELECT
	                                 T.VALOR_OC
                                 FROM
                                     ORDEMDECOMPRA_R AS OC
                                     INNER JOIN (SELECT
                                                     RORDEMDECOMPRA, SUM(FLOOR(QUANTIDADE * CUSTO * 100)) / 100 AS VALOR_OC
                                                 FROM
                                                     (SELECT DO.RORDEMDECOMPRA, DS.RINSUMO, DS.RUNIDADE, SUM(DO.QUANTIDADE) AS QUANTIDADE, DO.CUSTO, (CASE WHEN DS.RINSUMO > 7 THEN '' ELSE DS.NOME END) AS NOME
                                                     FROM DETALHEORDEM AS DO INNER JOIN DETALHESOLICITACAO AS DS ON DO.RDETALHESOLICITACAO = DS.OID
                                                     WHERE (DO.OID > 7)
                                                     GROUP BY DO.RORDEMDECOMPRA, DS.RINSUMO, DS.RUNIDADE, DO.CUSTO, (CASE WHEN DS.RINSUMO > 7 THEN '' ELSE DS.NOME END)) AS D
                                                 GROUP BY RORDEMDECOMPRA) AS T ON OC.OID = T.RORDEMDECOMPRA
                                 WHERE
	                                 (OC.OID = :ordemCompraOid)";

            return sql;
        }

        /// <summary>
        /// Builds the lookup of responsible names with role 22507 for one order, used once per
        /// order by PesquisarOrdemCompra.
        /// </summary>
        private static string PesquisarResponsaveis()
        {
            const string sql =
                @"SELECT
	                                 IT.NOME
                                 FROM
	                                 RESPONSABILIDADE RES
	                                 JOIN ITEM_R IT ON IT.OID = RES.RRESPONSAVEL
                                 WHERE
	                                 RPAPEL = 22507 AND RITEM = :ordemCompraOid";

            return sql;
        }

        /// <summary>
        /// Builds the requester list query. DISTINCT collapses requesters with several matching
        /// orders to one row. No optional filters are appended, so only the fixed WHERE and the
        /// role clause apply.
        /// </summary>
        private static string SqlSolicitantesParaOrdemDeCompra()
        {
            var sql =
                @"SELECT
                            DISTINCT
                            SOLICITANTE.OID AS Codigo,
	                        SOLICITANTE.NOME AS Nome FROM
                                                   ORDEMDECOMPRA_R AS OC
                                                   INNER JOIN ITEM AS FORNECEDOR ON OC.RFORNECEDOR = FORNECEDOR.OID
                                                   INNER JOIN ITEM AS SOLICITANTE ON OC.RSOLICITANTE = SOLICITANTE.OID
                                                   INNER JOIN ITEM AS FILIAL ON OC.RFILIAL = FILIAL.OID
                                                   INNER JOIN (SELECT
                                                                   RORDEMDECOMPRA, SUM(FLOOR(QUANTIDADE * CUSTO * 100)) / 100 AS VALOR_OC
                                                               FROM
                                                                   (SELECT DO.RORDEMDECOMPRA, DS.RINSUMO, DS.RUNIDADE, SUM(DO.QUANTIDADE) AS QUANTIDADE, DO.CUSTO, (CASE WHEN DS.RINSUMO > 7 THEN '' ELSE DS.NOME END) AS NOME
                                                                   FROM DETALHEORDEM AS DO INNER JOIN DETALHESOLICITACAO AS DS ON DO.RDETALHESOLICITACAO = DS.OID
                                                                   WHERE (DO.OID > 7)
                                                                   GROUP BY DO.RORDEMDECOMPRA, DS.RINSUMO, DS.RUNIDADE, DO.CUSTO, (CASE WHEN DS.RINSUMO > 7 THEN '' ELSE DS.NOME END)) AS D
                                                               GROUP BY RORDEMDECOMPRA) AS T ON OC.OID = T.RORDEMDECOMPRA
                                                   INNER JOIN (SELECT
					                                               ISNULL ((SELECT MAX(VALOR)
							                                               FROM ALCADA AS alc
							                                               WHERE (OID > 7) AND (RTIPO = a.RTIPO) AND (RITEM = a.RITEM) AND (VALOR < a.VALOR)), 0) AS valorinicial, VALOR AS valorfinal, VISTO, APROVACAO, RITEM
				                                               FROM ALCADA AS a
				                                               WHERE (OID > 7) AND (RTIPO = 38401)) AS alcada ON T.VALOR_OC > alcada.valorinicial AND T.VALOR_OC <= alcada.valorfinal AND alcada.RITEM = FILIAL.RESCOPO WHERE
                            (OC.OID > 7)
                            AND (OC.RSITUACAO = 27459)
	                        AND ((SELECT COUNT(OID) AS COUNT
		                        FROM
			                        ACOMPANHAMENTO
		                        WHERE
			                        RITEM = OC.OID
			                        AND RUSUARIO = :usuarioId
			                        AND RTIPO = :tipoAcompanhamento) = 0)
                            AND T.VALOR_OC >= :valorMinimo
	                        AND T.VALOR_OC <= :valorMaximo
                            AND EXISTS(SELECT 1 FROM UTILIZACAO WHERE UTILIZACAO.RUTILIZADO = FILIAL.OID and UTILIZACAO.ritem = :usuarioId)";

            // Same role clause as the search builders, so the requester list matches the orders
            // the user can see.
            var tipo = Parametro.Obter("PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA").ToInt64();
            if (tipo == 38398)
            {
                sql += @" AND ((SELECT COUNT(OID) AS COUNT
                                FROM
                                    ACOMPANHAMENTO
                                WHERE
                                    RITEM = OC.OID
                                    AND RTIPO = 38441) < alcada.VISTO)";
            }
            else if (tipo == 38399)
            {
                sql += @" AND ((SELECT COUNT(OID) AS COUNT
                                FROM
                                    ACOMPANHAMENTO
                                WHERE
                                    RITEM = OC.OID
                                    AND RTIPO = 38441) >= alcada.VISTO)";
            }

            // Appended last, after the role clause, because ORDER BY must close the statement.
            sql += @" ORDER BY SOLICITANTE.NOME";

            return sql;
        }

        /// <summary>
        /// Maps the role parameter to the tracking type the searches test for. 38398 gives 38441,
        /// 38399 gives 38442, and anything else gives 0. Note that 38441 is also the type whose
        /// count the role clauses compare with VISTO.
        /// </summary>
        private static int ObterTipoAcompanhamento()
        {
            var tipo = Parametro.Obter("PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA").ToInt64();

            var tipoAcompanhamento = 0;
            if (tipo == 38398)
            {
                tipoAcompanhamento = 38441;
            }
            else if (tipo == 38399)
            {
                tipoAcompanhamento = 38442;
            }
            return tipoAcompanhamento;
        }

        #endregion
    }
}
