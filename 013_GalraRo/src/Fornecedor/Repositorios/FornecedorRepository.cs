/*
 * Reads supplier data in several ways. An existence check and a filtered, paged supplier list go
 * through the NHibernate Session. Two paged searches are delegated to external query classes
 * through an InvokeContext opened on the current FenixSession. The purchase-order supplier list
 * runs raw SQL built by a private helper. On that path the approval-role parameter is read twice:
 * once to choose the follow-up type bound as a query parameter, and once inside the helper to
 * append the matching count condition, so both reads rely on the same stored value.
 */
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Fornecedor;
using GalraRo.Fornecedor.Contratos;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Comum;
using GalraRo.Repositorios.Fornecedor;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalraRo.Fornecedor.Repositorios
{
    public class FornecedorRepository : RepositoryBase<Entidades.Fornecedor.Fornecedor>, IFornecedorRepository
    {
        /// <summary>
        /// Names of the external query classes handed to InvokeContext; each paged search opens its
        /// context on one of them.
        /// </summary>
        private const string ConsultarFornecedorClasse = "CtrClassConsultaFornecedor";
        private const string ConsultarPedidoFornecedorClasse = "CtrClassConsultaPedidoFornecedor";


        public bool VerificarFornecedorExiste(int oidFornecedor)
        {
            // Projects the constant 1 for at most one row, so SingleOrDefault<int> yields 1 when a
            // match exists and the int default 0 otherwise; codes of 7 or less never match, so
            // oidFornecedor 5 returns false.
            var fornecedor = Session.QueryOver<Entidades.Fornecedor.Fornecedor>()
                                .Where(x => x.Codigo > 7 && x.Codigo == oidFornecedor)
                                .Select(x => 1).Take(1).ReadOnly().SingleOrDefault<int>();
            return fornecedor == 1;
        }

        public PageMessage<PedidoFornecedor> ConsultarPedidoFornecedor(PesquisaPedidoFornecedorContract pesquisa)
        {
            // The context is disposed when the using block ends, after List has already built the
            // returned page.
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), ConsultarPedidoFornecedorClasse, false))
            {
                // Null filters become empty strings before the call, while NumeroPedido is passed
                // unchanged.
                var codigoProduto = pesquisa.CodigoProduto ?? string.Empty;
                var codigoFilial = pesquisa.CodigoFilial ?? string.Empty;
                var codigoInterno = pesquisa.CodigoInterno ?? string.Empty;

                // The lambda runs the external query with the filters, and List pages its result
                // using TamanhoPagina and NumeroPagina.
                return context.List<PedidoFornecedor>((o, c) => o.ConsultaPedidoFornecedor(codigoProduto, codigoFilial, pesquisa.NumeroPedido, codigoInterno), pesquisa.TamanhoPagina, pesquisa.NumeroPagina, true);
            }
        }

        public PageMessage<Entidades.Fornecedor.Fornecedor> PesquisarFornecedor(PesquisaFornecedorContract pesquisa)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), ConsultarFornecedorClasse, false))
            {
                // Unlike the order search, these filters are passed exactly as received, with no
                // null substitution.
                return context.List<Entidades.Fornecedor.Fornecedor>((o, c) => o.ConsultaFornecedor(pesquisa.Codigo,
                                                                                                    pesquisa.Nome,
                                                                                                    pesquisa.CnpjCpf,
                                                                                                    pesquisa.InscricaoEstadual,
                                                                                                    pesquisa.RazaoSocial,
                                                                                                    pesquisa.PrestadorDeServicos,
                                                                                                    pesquisa.CategoriaPrestadorDeServicos), pesquisa.TamanhoPagina, pesquisa.NumeroPagina, true);

            }
        }

        /// <summary>
        /// Lists distinct suppliers, Codigo and Nome only, of purchase orders matching the
        /// approval-role parameter, the configured value range and the user's link to the order's
        /// FILIAL.
        /// </summary>
        public IEnumerable<Entidades.Fornecedor.Fornecedor> ObterFornecedoresParaOrdemDeCompra(int usuarioId)
        {
            var papelAprovacao = Parametro.Obter("PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA").ToInt64();
            // When the role parameter matches neither Visto nor Aprovacao, the type stays 0 and
            // the SQL excludes orders already having a follow-up of type 0 by this user.
            var tipoAcompanhamento = 0;
            if (papelAprovacao == (long)PapelNaAprovacaoDaOrdemDeCompra.Visto) tipoAcompanhamento = 38441; // Aprovado
            else if (papelAprovacao == (long)PapelNaAprovacaoDaOrdemDeCompra.Aprovacao) tipoAcompanhamento = 38442; // Liberado
            var valorMinimo = Parametro.Obter("VALOR_MINIMO_PARA_APROVACAO_DE_OC").ToDouble();
            var valorMaximo = Parametro.Obter("VALOR_MAXIMO_PARA_APROVACAO_DE_OC").ToDouble();

            var sql = SqlFornecedoresParaOrdemDeCompra();

            var query = Session.CreateSQLQuery(sql);
            query.SetInt64("usuarioId", usuarioId);
            query.SetInt64("tipoAcompanhamento", tipoAcompanhamento);
            query.SetDouble("valorMinimo", valorMinimo);
            query.SetDouble("valorMaximo", valorMaximo);

            // AliasToBean maps the Codigo and Nome column aliases onto new Fornecedor instances;
            // every other property keeps its default.
            query.SetResultTransformer(Transformers.AliasToBean<Entidades.Fornecedor.Fornecedor>());

            var fornecedores = query.List<Entidades.Fornecedor.Fornecedor>();

            return fornecedores;
        }

        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public PageMessage<Entidades.Fornecedor.Fornecedor> ObterFornecedoresParaIntegracaoAntecipa(string identificadorFornecedor, DateTime? dataInicial, DateTime? dataFinal, int oidFornecedor, int pagina, int tamanhoPagina)
        {
            // A page size outside 1..maximum is replaced by the configured maximum, so both 0 and
            // maximum+1 become the maximum.
            if (tamanhoPagina <= 0 || tamanhoPagina > FenixConfig.RestApiTamanhoMaximoPaginaWMS)
            {
                tamanhoPagina = FenixConfig.RestApiTamanhoMaximoPaginaWMS;
            }

            // The alias is null at runtime and is only referenced inside expressions, which lets
            // the subqueries correlate with the outer supplier row.
            Entidades.Fornecedor.Fornecedor fornecedorAlias = null;

            // Serve para pesquisar se ele existe na Conta a Pagar
            var registroIntegradoComSucesso = QueryOver.Of<Entidades.Financeiro.ContaPagar>()
                .Where(cp => cp.CodigoFornecedor == fornecedorAlias.Codigo &&
                             cp.CodigoSituacao == (int)CodigosSituacaoDocumentoFinanceiro.EmAberto &&
                             cp.SituacaoPrevisao == SituacaoPrevisao.Confirmado &&
                             cp.OidGrupoDeBorderoAPagar <= 7)
                .Select(cp => 1);

            // Base filter: code above 7, non-empty CnpjCpf and at least one matching payable,
            // ordered by AtualizadoEm then Codigo so rows with equal update times keep a fixed
            // order across pages.
            var query = Session.QueryOver(() => fornecedorAlias)
                      .Where(() => fornecedorAlias.Codigo > 7)
                      .Where(() => fornecedorAlias.CnpjCpf != null && fornecedorAlias.CnpjCpf != "")
                      .WithSubquery.WhereExists(registroIntegradoComSucesso)
                      .OrderBy(() => fornecedorAlias.AtualizadoEm).Asc
                      .ThenBy(() => fornecedorAlias.Codigo).Asc;

            var utilizaIntegracaoAntecipa = false;
            // The feature counts as enabled only when the value, upper-cased and trimmed, equals
            // S; a null value leaves it disabled.
            var utilizaIntegracaoAntecipaValor = Parametro.Repository.ObterParametroIndividual("UTILIZA_INTEGRACAO_ANTECIPA", 1);
            if (utilizaIntegracaoAntecipaValor != null)
            {
                utilizaIntegracaoAntecipa = utilizaIntegracaoAntecipaValor.ToUpper().Trim() == "S";
            }

            // Verifica o segundo subquery, se o aditivo possui o aditivo específico
            // caso não encontre o dado adicional, versão antiga da funcionalidade
            if (utilizaIntegracaoAntecipa)
            {
                var temAditivoFlag = QueryOver.Of<Aditivo>()
                    .Where(aditivo => aditivo.OidItem == fornecedorAlias.Codigo && aditivo.DadoAdicional.Codigo == 39982)
                    .Where(aditivo => aditivo.ValorTexto == "N")
                    .Select(aditivo => 1);

                // When enabled, a supplier is dropped only if it has additional data 39982 with
                // value N, so a supplier with no such record is still returned.
                query.WithSubquery.WhereNotExists(temAditivoFlag);
            }
            else
            {
                var temAditivoFlag = QueryOver.Of<Aditivo>()
                    .Where(aditivo => aditivo.OidItem == fornecedorAlias.Codigo && aditivo.DadoAdicional.Codigo == 39982)
                    .Where(aditivo => aditivo.ValorTexto == "S")
                    .Select(aditivo => 1);

                // When disabled, the rule is reversed: the supplier must have additional data
                // 39982 with value S.
                query.WithSubquery.WhereExists(temAditivoFlag);
            }

            if (!string.IsNullOrEmpty(identificadorFornecedor))
            {
                // The input is passed through FormatCpfCnpj before the equality test, so it
                // matches only when the stored CnpjCpf equals that formatted form.
                identificadorFornecedor = identificadorFornecedor.FormatCpfCnpj();
                query.Where(() => fornecedorAlias.CnpjCpf == identificadorFornecedor);
            }

            // Codes of 7 or less, including 0, apply no supplier filter.
            if (oidFornecedor > 7)
                query.Where(() => fornecedorAlias.Codigo == oidFornecedor);

            // Null and DateTime.MinValue both mean no lower bound; the time part is dropped so the
            // whole start day is included.
            if (dataInicial != null && dataInicial != DateTime.MinValue)
            {
                var data = dataInicial.Value;
                data = data.Date;
                query.Where(() => fornecedorAlias.AtualizadoEm >= data);
            }

            if (dataFinal != null && dataFinal != DateTime.MinValue)
            {
                // The upper bound is exclusive midnight of the next day, so a final date of the
                // 10th at 15:30 becomes AtualizadoEm < the 11th at 00:00 and covers the whole
                // 10th.
                var data = dataFinal.Value;
                data = data.Date;
                data = data.AddDays(1);
                query.Where(() => fornecedorAlias.AtualizadoEm < data);
            }

            var fornecedores = query.Page(new PageMessage { ActualPage = pagina, PageSize = tamanhoPagina });

            return fornecedores;
        }

        #region Métodos privados

        private static string SqlFornecedoresParaOrdemDeCompra()
        {

            // The order total floors each grouped detail row's quantity times cost times 100, sums
            // the rows and then divides by 100: quantity 3 at cost 1.005 floors 301.5 to 301, and
            // with a second row giving 200 the total is 501 divided by 100. The alcada join picks,
            // among rows of type 38401 for the FILIAL's RESCOPO, the band from the next lower
            // VALOR (or 0) exclusive up to VALOR inclusive that contains that total.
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

            // The role parameter is read again here. For Visto, the count of type 38441 follow-ups
            // must be below alcada.VISTO; for Aprovacao it must be at least VISTO; any other value
            // appends nothing.
            var papelAprovacao = Parametro.Obter("PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA").ToInt64();
            if (papelAprovacao == (long)PapelNaAprovacaoDaOrdemDeCompra.Visto)
            {
                sql += @" AND ((SELECT COUNT(OID) AS COUNT
                                FROM
                                    ACOMPANHAMENTO
                                WHERE
                                    RITEM = OC.OID
                                    AND RTIPO = 38441) < alcada.VISTO)";
            }
            else if (papelAprovacao == (long)PapelNaAprovacaoDaOrdemDeCompra.Aprovacao)
            {
                sql += @" AND ((SELECT COUNT(OID) AS COUNT
                                FROM
                                    ACOMPANHAMENTO
                                WHERE
                                    RITEM = OC.OID
                                    AND RTIPO = 38441) >= alcada.VISTO)";
            }

            // ORDER BY is appended last so it follows any role condition added above.
            sql += @" ORDER BY FORNECEDOR.NOME";

            return sql;
        }

        #endregion Métodos privados
    }
}
