/*
 * Reads Filial rows through NHibernate, both for the logged-in user and for lookups by code or
 * oid. The listing methods take the user and company oids from UsuarioLogado's credential. They
 * keep only Filial rows that have a Utilizacao link to that user. The preferred filial of a
 * Usuario is picked from its comma-separated FiliaisAutorizadas. Filiais with purchase orders
 * awaiting approval come from a raw SQL query whose parameters and text both depend on the
 * PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA parameter. Each of the two methods involved reads that
 * parameter on its own.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Spring.Transaction.Interceptor;
using NHibernate.SqlCommand;
using NHibernate.Transform;
using NHibernate;
using NHibernate.Criterion;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Seguranca;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Core;
using GalraRo.Security;
using GalraRo.Entidades.Empresa;
using GalraRo.Web.Cache;
using GalraRo.Repositorios.Empresa;

namespace GalraRo.Empresa.Repositorios
{
	public class FilialRepository : RepositoryBase<Filial>, IFilialRepository
	{
		private const string FilialClasse = "Filial";

		/// <summary>
		/// Same as ListarFiliaisAutorizadas with its defaults: limited to the current company, with
		/// empty codes included.
		/// </summary>
		public IList<Filial> ListarFiliais()
		{
			return ListarFiliaisAutorizadas();
		}

		/// <summary>
		/// UsuarioLogado.Current must carry OidUsuario and OidEmpresa in its credential; results
		/// are Filial rows with oid above 7 that the user has a Utilizacao for, sorted by Codigo
		/// then Nome.
		/// </summary>
		public IList<Filial> ListarFiliaisAutorizadas(bool filtrarEmpresa = true, bool somenteFiliaisOrcamento = false)
		{
			Filial filialAlias = null;

			var userCredential = UsuarioLogado.Current.UserCredential;
			int oidUsuarioLogado = userCredential.GetData<int>("OidUsuario");
			int oidEmpresa = userCredential.GetData<int>("OidEmpresa");

			var query = Session.QueryOver(() => filialAlias)
				.Where(() => filialAlias.Oid > 7)
				.WithSubquery.WhereExists(QueryOver.Of<Utilizacao>()
					.Where(u => u.OidUtilizado == filialAlias.Oid).Where(u => u.OidItem == oidUsuarioLogado)
					.Select(u => u.Oid)
				);

			// Drops rows with an empty Codigo, the same rule FilialOrcamentoMap applies to its
			// whole table.
			if(somenteFiliaisOrcamento)
				query.Where(() => filialAlias.Codigo != "");

			// With filtrarEmpresa false, authorized filiais of every empresa are listed.
			if(filtrarEmpresa)
				query.Where(() => filialAlias.OidEmpresa == oidEmpresa);

			var filiais = query
							.OrderByAlias(() => filialAlias.Codigo).Asc
							.ThenBy(() => filialAlias.Nome).Asc
							.Cacheable()
							.List();
			return filiais;
		}

		public Filial Obter(string codigoFilial)
		{
			// Results are cached in ApplicationCache keyed by codigoFilial; a null or empty code
			// yields null without a query.
			return ApplicationCache.Cachear<string, Filial>(codigoFilial, () => string.IsNullOrEmpty(codigoFilial) ? null : Session.QueryOver<Filial>().Where(q => q.Codigo == codigoFilial).Cacheable().SingleOrDefault());
		}

		[TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public Filial ObterPorOid(int oidFilial)
		{
			// Oid 0 returns null without touching the database; otherwise the read runs read-only
			// at read-uncommitted isolation, so changes other sessions have not committed may be
			// seen.
			return oidFilial == 0 ? null : Session.QueryOver<Filial>()
										.Where(q => q.Oid == oidFilial)
										.SingleOrDefault();
		}

		[TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public bool VerificarOidFilialExiste(int oidFilial)
		{
			// Oids of 7 or less never count as existing, because the query filters them out and
			// the default 0 fails the check; e.g. oidFilial 5 returns false even if that row
			// exists.
			int oidResultado = this.Session.QueryOver<Filial>()
				.Where(x => x.Oid > 7 && x.Oid == oidFilial)
				.Select(x => x.Oid)
				.ReadOnly()
				.Cacheable()
				.SingleOrDefault<int>();
			return oidResultado != 0 && oidFilial == oidResultado  ;
		}

		/// <summary>
		/// Among the authorized oids, keeps filiais that have an Aditivo with DadoAdicional code
		/// 26804 whose ValorTexto is exactly "S", ignoring case. It returns the one whose Pessoa's
		/// code-32002 Aditivo has the lowest ValorNumerico, or null if none qualifies.
		/// </summary>
		public Filial ObterFilialPrioritariaUsuario(Usuario usuario)
		{
			Filial filialAlias = null;
			Aditivo aditivoAlias1 = null;
			Aditivo aditivoAlias2 = null;
			Pessoa pessoaAlias = null;

			// Each comma-separated entry goes through ToInt32; e.g. "12,15" gives 12 and 15.
			IEnumerable<int> oidsFiliaisAutorizadas = usuario.FiliaisAutorizadas.Split(',').Select(f => f.ToInt32());

			return Session.QueryOver(() => filialAlias)
								.JoinAlias(() => filialAlias.Pessoa, () => pessoaAlias, JoinType.InnerJoin)
								.JoinAlias(() => pessoaAlias.Aditivos, () => aditivoAlias2, JoinType.InnerJoin)
								.WhereRestrictionOn(q => q.Oid).IsInG<int>(oidsFiliaisAutorizadas)
								.Where(() => filialAlias.Oid > 7)
								.Where(() => aditivoAlias2.DadoAdicional.Codigo == 32002)
								.WithSubquery.WhereExists(
									QueryOver.Of<Aditivo>(() => aditivoAlias1)
										.Where(() => aditivoAlias1.Item.Codigo == filialAlias.Oid)
										.Where(() => aditivoAlias1.DadoAdicional.Codigo == 26804)
										.WhereRestrictionOn(() => aditivoAlias1.ValorTexto).IsNotNull
										.WhereRestrictionOn(() => aditivoAlias1.ValorTexto).IsInsensitiveLike("S", MatchMode.Exact)
										.Select(Projections.Property(() => aditivoAlias1.Codigo))
								)
								.OrderBy(() => aditivoAlias2.ValorNumerico).Asc
								.Take(1)
								.Cacheable()
								.SingleOrDefault();
		}

		/// <summary>
		/// The approval-role parameter selects the Acompanhamento type already recorded by this
		/// user that excludes an order: 38398 selects 38441, 38399 selects 38442, anything else 0.
		/// The minimum and maximum parameters bound the order total.
		/// </summary>
		public IEnumerable<Filial> ObterFiliaisParaOrdemDeCompra(int usuarioId)
		{
			var valor = Parametro.Obter("PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA").ToInt64();
			var tipoAcompanhamento = 0;
			if(valor == 38398)
			{
				tipoAcompanhamento = 38441;
			}
			else if(valor == 38399)
			{
				tipoAcompanhamento = 38442;
			}
			var valorMinimoOC = Parametro.Obter("VALOR_MINIMO_PARA_APROVACAO_DE_OC").ToDouble();
			var valorMaximoOC = Parametro.Obter("VALOR_MAXIMO_PARA_APROVACAO_DE_OC").ToDouble();
			var sqlCommand = SqlFiliaisParaOrdemDeCompra();
			var query = Session.CreateSQLQuery(sqlCommand);
			query.SetInt64("usuarioId", usuarioId);
			query.SetInt64("tipoAcompanhamento", tipoAcompanhamento);
			query.SetDouble("valorMinimo", valorMinimoOC);
			query.SetDouble("valorMaximo", valorMaximoOC);

			// AliasToBean fills only Oid and Nome from the SQL aliases, so those aliases must
			// match Filial property names.
			query.SetResultTransformer(Transformers.AliasToBean(typeof(Filial)));
			var result = query.List<Filial>();
			return result;
		}

		private static String SqlFiliaisParaOrdemDeCompra()
		{
			// Each order total sums QUANTIDADE * CUSTO truncated to cents per grouped line, e.g. 3
			// × 1.005 gives FLOOR(301.5)/100 = 3.01. The matching ALCADA band for the filial's
			// RESCOPO runs from the next lower VALOR, or 0, exclusive, to its own VALOR inclusive.
			// The order's filial also needs a UTILIZACAO row for the user.
			var sql = @"SELECT
                            DISTINCT
                            FILIAL.OID AS Oid,
	                        FILIAL.NOME AS Nome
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

			// Reads the role again to compare the order's count of type-38441 ACOMPANHAMENTO rows
			// with alcada.VISTO. Role 38398 keeps orders below VISTO and 38399 those at or above
			// it. With VISTO 2 and one such row, 38398 keeps the order and 38399 drops it. Other
			// values add no condition.
			var valor = Parametro.Obter("PAPEL_NA_APROVACAO_DA_ORDEM_DE_COMPRA").ToInt64();
			if(valor == 38398)
			{
				sql += @" AND ((SELECT COUNT(OID) AS COUNT
                                FROM
                                    ACOMPANHAMENTO
                                WHERE
                                    RITEM = OC.OID
                                    AND RTIPO = 38441) < alcada.VISTO)";
			}
			else if(valor == 38399)
			{
				sql += @" AND ((SELECT COUNT(OID) AS COUNT
                                FROM
                                    ACOMPANHAMENTO
                                WHERE
                                    RITEM = OC.OID
                                    AND RTIPO = 38441) >= alcada.VISTO)";
			}
			sql += " ORDER BY FILIAL.NOME";

			return sql;
		}
		/// <summary>
		/// Applies no user, company or oid filter, unlike the authorized listings; only rows with
		/// an empty Codigo are left out.
		/// </summary>
		public IList<Filial> ListarTodasFiliais()
		{
			Filial filialAlias = null;
			var query = Session.QueryOver(() => filialAlias).Where(() => filialAlias.Codigo != "");
			var filiais = query
							.OrderByAlias(() => filialAlias.Codigo).Asc
							.ThenBy(() => filialAlias.Nome).Asc
							.Cacheable()
							.List();
			return filiais;
		}
	}
}
