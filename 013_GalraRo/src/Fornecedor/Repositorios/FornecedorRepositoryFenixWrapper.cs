/*
 * Supplier queries are served from two sources. Some methods call remote Fenix classes through a
 * per-user session and return paged results, while others query the database directly through the
 * NHibernate session inherited from the base repository. Each remote call creates a session
 * instance of a named class, invokes one method with positional parameters and paging, and
 * disposes the session when the using block ends. The direct queries read Parametro values to
 * choose their filters: approval role and value limits for purchase-order suppliers, and an
 * integration flag that makes supplier participation either opt-out or opt-in.
 * SqlFornecedoresParaOrdemDeCompra reads the approval-role parameter again on its own, so both
 * reads feed one query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Fornecedor;
using GalraRo.Fornecedor.Contratos;
using GalraRo.Integracao.Fenix;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Fornecedor.Repositorios
{
    public class FornecedorRepositoryFenixWrapper : GalraRo.Spring.Data.NHibernate.RepositoryBase<GalraRo.Entidades.Fornecedor.Fornecedor>, GalraRo.Repositorios.Fornecedor.IFornecedorRepository
    {
        private const string ConsultarFornecedorClasse = "CtrClassConsultaFornecedor";

        private const string ConsultarPedidoFornecedorClasse = "CtrClassConsultaPedidoFornecedor";

        /// <summary>
        /// Projects a constant 1 and takes at most one row, so a match yields 1 and no match yields
        /// the default 0. Codes of 7 or less are never found, so oidFornecedor 5 returns false even
        /// if such a row exists.
        /// </summary>
        public bool VerificarFornecedorExiste(int oidFornecedor)
        {
            var query = Session.QueryOver<GalraRo.Entidades.Fornecedor.Fornecedor>()
                .Where(x => x.Codigo > 7 && x.Codigo == oidFornecedor)
                .Select(x => 1)
                .Take(1)
                .ReadOnly()
                .SingleOrDefault<int>();

            return query == 1;
        }

        public PageMessage<PedidoFornecedor> ConsultarPedidoFornecedor(PesquisaPedidoFornecedorContract pesquisa)
        {
            using (var session = InvokeContext2.GetForCurrentUser())
            {
                var pedidoFornegidorWrapper = session.CreateSessionInstance(ConsultarPedidoFornecedorClasse)._();

                // Null optional filters are sent as empty strings, while NumeroPedido is passed
                // unchanged; the remote method receives the four values by position, so their
                // order in the array matters.
                string codigoProduto = !(pesquisa.CodigoProduto == null) ? pesquisa.CodigoProduto.ToString() : string.Empty;
                string codigoFilial = !(pesquisa.CodigoFilial == null) ? pesquisa.CodigoFilial.ToString() : string.Empty;
                string codigoInterno = !(pesquisa.CodigoInterno == null) ? pesquisa.CodigoInterno.ToString() : string.Empty;

                return session
                    .CallInstanceMethodGetPageMessage<PedidoFornecedor>(pedidoFornegidorWrapper,
                        "ConsultaPedidoFornecedor", parameters: new object[]
                        {
                            codigoProduto, 
                            codigoFilial, 
                            pesquisa.NumeroPedido,
                            codigoInterno
                        },
                        pageSize: pesquisa.TamanhoPagina,
                        pageNumber: pesquisa.NumeroPagina)
                    ._();
            }
        }

        public IEnumerable<GalraRo.Entidades.Fornecedor.Fornecedor> ObterFornecedoresParaOrdemDeCompra(int usuarioId)
        {
            // visto is the same acompanhamento type code that the role-specific SQL clause counts;
            // if the parameter matches neither role, tipoAcompanhamento stays 0.
            const int visto = 38441;
            const int aprovacao = 38442;
            var papelNaAprovacao = Parametro.Obter("PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA")
                .ToInt64();
            int tipoAcompanhamento = 0;

            if (papelNaAprovacao == (int)PapelNaAprovacaoDaOrdemDeCompra.Visto)
            {
                tipoAcompanhamento = visto;
            }
            else if (papelNaAprovacao == (int)PapelNaAprovacaoDaOrdemDeCompra.Aprovacao)
            {
                tipoAcompanhamento = aprovacao;
            }

            // The two limits bound the order total inclusively in the SQL: with 1000 and 5000, an
            // order totalling 5000 qualifies but one totalling 5000.01 does not.
            double valorMinimo = Parametro.Obter("VALOR_MINIMO_PARA_APROVACAO_DE_OC")
                .ToDouble();
            double valorMaximo = Parametro.Obter("VALOR_MAXIMO_PARA_APROVACAO_DE_OC")
                .ToDouble();

            var sql = SqlFornecedoresParaOrdemDeCompra();

            var query = Session.CreateSQLQuery(sql);
            // Names match the :usuarioId, :tipoAcompanhamento, :valorMinimo and :valorMaximo
            // placeholders. usuarioId is used twice in the SQL: once to exclude orders this user
            // already has an acompanhamento of that type on, and once to require the user to be
            // linked to the order's filial through UTILIZACAO.
            query.SetInt64("usuarioId", usuarioId);
            query.SetInt64("tipoAcompanhamento", tipoAcompanhamento);
            query.SetDouble("valorMinimo", valorMinimo);
            query.SetDouble("valorMaximo", valorMaximo);
            // AliasToBean maps the Codigo and Nome column aliases onto same-named properties, so
            // only those two fields are filled on each returned supplier.
            query.SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean(typeof(GalraRo.Entidades.Fornecedor.Fornecedor)));

            return query.List<GalraRo.Entidades.Fornecedor.Fornecedor>();
        }

        /// <summary>
        /// Runs in a read-only transaction at read-uncommitted isolation, so results can include
        /// rows changed by other transactions that have not yet committed.
        /// </summary>
        [global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<GalraRo.Entidades.Fornecedor.Fornecedor> ObterFornecedoresParaIntegracaoAntecipa(
            string identificadorFornecedor,
            DateTime? dataInicial,
            DateTime? dataFinal,
            int oidFornecedor,
            int pagina,
            int tamanhoPagina)
        {
            // Non-positive or oversized page sizes fall back to the configured maximum, so both 0
            // and any value above the limit become that maximum.
            if (tamanhoPagina <= 0 ||
                tamanhoPagina > FenixConfig.RestApiTamanhoMaximoPaginaWMS)
            {
                tamanhoPagina = FenixConfig.RestApiTamanhoMaximoPaginaWMS;
            }

            // The alias stays null and is used only inside expression trees, where NHibernate
            // reads it as the outer supplier row; this is how the subqueries below are correlated
            // to each supplier.
            GalraRo.Entidades.Fornecedor.Fornecedor fornecedorAlias = null;
            // The correlated subquery keeps a supplier only if it has at least one payable in
            // situation EmAberto, with forecast Confirmado and a bordero group reference of 7 or
            // less.
            QueryOver<ContaPagar, ContaPagar> contasPagarQuery =
                QueryOver.Of<ContaPagar>()
                    .Where(cp => cp.CodigoFornecedor == fornecedorAlias.Codigo)
                    .And(cp => cp.CodigoSituacao == (int) CodigosSituacaoDocumentoFinanceiro.EmAberto)
                    .And(cp => cp.SituacaoPrevisao == SituacaoPrevisao.Confirmado)
                    .And(cp => cp.OidGrupoDeBorderoAPagar <= 7)
                    .Select(cp => 1);

            // Base filter: code above 7, non-empty CnpjCpf and at least one matching payable.
            // Ordering by AtualizadoEm and then Codigo keeps a fixed order across pages when
            // timestamps tie.
            var filtroQuery = Session.QueryOver(() => fornecedorAlias)
                .Where(() => fornecedorAlias.Codigo > 7)
                .Where(() => fornecedorAlias.CnpjCpf != null && fornecedorAlias.CnpjCpf != "")
                .WithSubquery.WhereExists(contasPagarQuery)
                .OrderBy(() => fornecedorAlias.AtualizadoEm).Asc
                .ThenBy(() => fornecedorAlias.Codigo).Asc;

            // Validando se o Parâmetro que indica se a implantação usa integração com Antecipa está ativo
            bool possuiParamentroAtivado = Parametro.Repository.ObterParametroIndividual("UTILIZA_INTEGRACAO_ANTECIPA", 1)?
                                               .ToUpper().Trim() == "S";

            // Caso possua parâmetro ativo, consideramos que Fornecedores que não possuem esse parãmetro no campo fixo cadastrado
            // utilizam da integração com antecipa
            if (possuiParamentroAtivado)
            {
                // Capturando aditivo que indica se o fornecedor participa ou não da integração
                var possuiParticipanteIntegracao =
                    QueryOver.Of<Aditivo>()
                        .Where(aditivo => aditivo.OidItem == fornecedorAlias.Codigo)
                        .And(aditivo => aditivo.DadoAdicional.Codigo == 39982)
                        .And(aditivo => aditivo.ValorTexto == "N")
                        .Select(aditivo => 1);

                // Caso o aditivo exista setado como "N", significa que o fornecedor não participa da integração e não deve ser trago
                filtroQuery.WithSubquery.WhereNotExists(possuiParticipanteIntegracao);

            }
            else
            {
                // Capturando aditivo que indica se o fornecedor participa ou não da integração
                var possuiParticipanteIntegracao =
                    QueryOver.Of<Aditivo>()
                        .Where(aditivo => aditivo.OidItem == fornecedorAlias.Codigo)
                        .And(aditivo => aditivo.DadoAdicional.Codigo == 39982)
                        .And(aditivo => aditivo.ValorTexto == "S")
                        .Select(aditivo => 1);

                // Caso o aditivo exista setado como "S", significa que o fornecedor participa da integração e deve ser trago
                filtroQuery.WithSubquery.WhereExists(possuiParticipanteIntegracao);
            }

            // The identifier is normalized with FormatCpfCnpj before the equality test, so it
            // matches only a stored CnpjCpf in that same format.
            if (!string.IsNullOrEmpty(identificadorFornecedor))
            {
                identificadorFornecedor = identificadorFornecedor.FormatCpfCnpj();
                filtroQuery.And(() => fornecedorAlias.CnpjCpf == identificadorFornecedor);
            }

            // Values of 7 or less, including 0, add no supplier filter.
            if (oidFornecedor > 7)
                filtroQuery.And(() => fornecedorAlias.Codigo == oidFornecedor);

            if (dataInicial.HasValue && (dataInicial != DateTime.MinValue))
            {
                var tempData = (DateTime)dataInicial;
                // The time part is dropped, so a start at 15:30 becomes midnight of that day and
                // the bound is inclusive.
                tempData = tempData.Date;

                filtroQuery.And(() => fornecedorAlias.AtualizadoEm >= tempData);
            }

            if (dataFinal.HasValue && (dataFinal != DateTime.MinValue))
            {
                var tempData = (DateTime)dataFinal;
                tempData = tempData.Date;
                // The end bound moves to midnight of the following day and is exclusive, so every
                // update on the final day, up to its last instant, is still included.
                tempData = tempData.AddDays(1);

                filtroQuery.And(() => fornecedorAlias.AtualizadoEm < tempData);
            }

            // Page executes the accumulated filter with the requested page number and the clamped
            // size.
            return filtroQuery.Page(new PageMessage { ActualPage = pagina, PageSize = tamanhoPagina });
        }


        /// <summary>
        /// Listar fornecedores.
        /// </summary>
        public PageMessage<GalraRo.Entidades.Fornecedor.Fornecedor> PesquisarFornecedor(PesquisaFornecedorContract pesquisa)
        {
            // The seven search fields are passed positionally to ConsultaFornecedor as they are,
            // nulls included, unlike ConsultarPedidoFornecedor, which turns null codes into empty
            // strings.
            using (var session = InvokeContext2.GetForCurrentUser())
            {
                // Cria uma instância do Wrapper da classe.
                var consultarFornecedorWrapper = session.CreateSessionInstance(ConsultarFornecedorClasse)._();
                return session
                    .CallInstanceMethodGetPageMessage<GalraRo.Entidades.Fornecedor.Fornecedor>(consultarFornecedorWrapper,
                    "ConsultaFornecedor", parameters: new object[] { pesquisa.Codigo, pesquisa.Nome,
                                                                     pesquisa.CnpjCpf, pesquisa.InscricaoEstadual,
                                                                     pesquisa.RazaoSocial, pesquisa.PrestadorDeServicos,
                                                                     pesquisa.CategoriaPrestadorDeServicos},
                    pageSize: pesquisa.TamanhoPagina,
                    pageNumber: pesquisa.NumeroPagina)
                    ._();
            }
        }

        /// <summary>
        /// Monta o sql dos fornecedores para a ordem de compra.
        /// </summary>
        /// <returns>Sql dos fornecedores.</returns>
        private static string SqlFornecedoresParaOrdemDeCompra()
        {
            // Derived table T totals each order from its lines by flooring quantity times cost to
            // cents per grouped line: 3 × 1.239 × 100 = 371.7 floors to 371, giving 3.71. The
            // alcada join picks the band for the filial's RESCOPO whose range contains that total.
            // The lower end is the highest smaller VALOR of the same type and item, or 0, and is
            // exclusive; the upper end is the band's own VALOR and is inclusive. The WHERE clause
            // keeps orders in one fixed situation, with no acompanhamento of the given type by
            // this user, inside the value limits and in a filial the user is linked to.
            var sql = @"SELECT
                            DISTINCT
                            FORNECEDOR.OID AS Codigo,
	                        FORNECEDOR.NOME AS Nome
                        FROM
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
				                        WHERE (OID > 7) AND (RTIPO = 38401)) AS alcada ON T.VALOR_OC > alcada.valorinicial AND T.VALOR_OC <= alcada.valorfinal AND alcada.RITEM = FILIAL.RESCOPO
                        WHERE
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

            // The role parameter is read here independently of the caller. It adds a clause
            // comparing the order's count of acompanhamentos of the fixed type with the band's
            // VISTO: the count must be below VISTO for the Visto role and at or above it for
            // Aprovacao. Any other value adds no clause.
            var papelNaAprovacao = Parametro.Obter("PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA")
                .ToInt64();

            if (papelNaAprovacao == (int)PapelNaAprovacaoDaOrdemDeCompra.Visto)
            {
                sql = string.Concat(sql, @" AND ((SELECT COUNT(OID) AS COUNT
                                FROM
                                    ACOMPANHAMENTO
                                WHERE
                                    RITEM = OC.OID
                                    AND RTIPO = 38441) < alcada.VISTO)");
            }
            else if (papelNaAprovacao == (int)PapelNaAprovacaoDaOrdemDeCompra.Aprovacao)
            {
                sql = string.Concat(sql, @" AND ((SELECT COUNT(OID) AS COUNT
                                FROM
                                    ACOMPANHAMENTO
                                WHERE
                                    RITEM = OC.OID
                                    AND RTIPO = 38441) >= alcada.VISTO)");
            }

            // ORDER BY is appended last because the optional role clause above is part of the
            // WHERE conditions, which must come before it.
            sql += " ORDER BY FORNECEDOR.NOME";

            return sql;
        }
    }
}
