/*
 * Reads TipoOperacao entities through NHibernate QueryOver and raw SQL. Several queries walk the
 * DESCENDENCIATPO ancestor links to find the smallest-level ancestor that has a TPOINTERFERENCIA
 * row for a given integration. TestarIntegracao sits on top of ObterIntegracao with an in-memory
 * dictionary cache keyed by the tpo/integration pair. ValidarLimparCache empties that cache on the
 * first call after its scheduled time, then schedules the next clear ten minutes later. The cache
 * and its schedule are instance fields shared by every call on the same repository instance, and
 * the dictionary itself is the lock object.
 */
namespace GalraRo.Dominio.Repositorios
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using NHibernate;
    using NHibernate.Criterion;
    using NHibernate.SqlCommand;
    using Spring.Data.NHibernate;
    using global::Spring.Transaction.Interceptor;
    using GalraRo.Data.Pagging;
    using GalraRo.Entidades.Comum;
    using GalraRo.Repositorios.Comum;
    using GalraRo.Core.Exceptions;
    using GalraRo.Domain.Orcamento.Contracts.Comum;
    using GalraRo.Core.Logging;

    public class TipoOperacaoRepository : RepositoryBase<TipoOperacao>, ITipoOperacaoRepository
    {

        #region Métodos

        /// <summary>
        /// Listar implementado pelo repositório
        /// </summary>
        /// <param name="hierarquia">Hierarquia referente ao tipo de operação requerido.</param>
        /// <returns>Uma lista contendo tipos de operação nas devidas subordinações, algumas vezes, do próprio tipo de operação requerido.</returns>
        public IList<TipoOperacao> Listar(string hierarquia)
        {
            // The alias is only a handle for the lambdas; QueryOver reads its name and type, never
            // its value.
            TipoOperacao tipoOperacaoAlias = null;
            var query = Session.QueryOver<TipoOperacao>(() => tipoOperacaoAlias)
                                .Where(() => tipoOperacaoAlias.AceitaLancamento);
            // An empty or null hierarquia leaves the accepting types unfiltered; otherwise
            // HierarquiaNumero must start with it, ignoring case, so "1.2" matches "1.2", "1.2.3"
            // and "1.20".
            if (!string.IsNullOrEmpty(hierarquia))
                query.WhereRestrictionOn(
                    () => tipoOperacaoAlias.HierarquiaNumero)
                    .IsInsensitiveLike(hierarquia, MatchMode.Start);

            return query.OrderBy(() => tipoOperacaoAlias.HierarquiaMascara)
                        .Asc
                        .List();
        }

        /// <summary>
        /// Builds a paged listing from optional filters, each added only when its filter value is
        /// present.
        /// </summary>
        public PageMessage<TipoOperacao> Listar(FiltroTpOContract filtro)
        {
            TipoOperacao tipoOperacaoAlias = null;
            var query = Session.QueryOver<TipoOperacao>(() => tipoOperacaoAlias);

            if (!string.IsNullOrEmpty(filtro.HierarquiaMascara))
            {
                query.WhereRestrictionOn(() => tipoOperacaoAlias.HierarquiaMascara)
                     .IsInsensitiveLike(filtro.HierarquiaMascara, MatchMode.Start);
            }

            if (filtro.AceitaLancamento.HasValue)
            {
                query.Where(() => tipoOperacaoAlias.AceitaLancamento == filtro.AceitaLancamento);
            }

            // Only a date later than DateTime.MinValue applies the filter, so null and MinValue
            // both mean no date restriction.
            if (filtro.AtualizadoAPartirDe != null && filtro.AtualizadoAPartirDe.HasValue && filtro.AtualizadoAPartirDe.Value > DateTime.MinValue)
            {
                query.Where(() => tipoOperacaoAlias.AtualizadoEm >= filtro.AtualizadoAPartirDe.Value);
            }

            // The integration filter is applied only when the list is non-empty and its first id
            // is positive; the remaining ids take part in the IsIn without being checked here.
            if (filtro.TpOIntegracao != null && filtro.TpOIntegracao.Count > 0 && filtro.TpOIntegracao[0] > 0)
            {
                TipoOperacao tipoOperacaoAliasSub = null;
                TipoOperacaoHierarquia tipoOperacaoDescendenteAlias = null;
                TipoOperacao tipoOperacaoAscendenteAlias = null;
                TipoOperacaoInterferencia tipoOperacaoInterferenciaAlias = null;

                // Correlated subquery: for the outer type, it joins its descendant links to their
                // ascendant types and their interferences for the given integration ids. It orders
                // by Nivel ascending and takes the first upper-cased Valor, keeping the outer row
                // only when that value equals "S". A type whose lowest-level match is "N" is
                // dropped even if a higher level has "S".
                query.WithSubquery.WhereValue("S")
                      .Eq(QueryOver.Of(() => tipoOperacaoAliasSub)
                                .JoinAlias(() => tipoOperacaoAliasSub.TiposOperacaoDescendentes, () => tipoOperacaoDescendenteAlias)
                                .JoinAlias(() => tipoOperacaoDescendenteAlias.TipoOperacaoAscendente, () => tipoOperacaoAscendenteAlias)
                                .JoinAlias(() => tipoOperacaoAscendenteAlias.Interferencias, () => tipoOperacaoInterferenciaAlias)
                                .Where(() => tipoOperacaoAliasSub.Oid == tipoOperacaoAlias.Oid)
                                .WhereRestrictionOn(() => tipoOperacaoInterferenciaAlias.OidTpoIntegracao).IsIn(filtro.TpOIntegracao)
                                .Select(
                                    Projections.SqlFunction("upper", NHibernateUtil.String,
                                        Projections.Property(() => tipoOperacaoInterferenciaAlias.Valor)))
                                .OrderBy(() => tipoOperacaoDescendenteAlias.Nivel)
                                .Asc
                                .Take(1));
            }

            var retorno =
                query.OrderBy(() => tipoOperacaoAlias.HierarquiaMascara)
                     .Asc
                     .Page<TipoOperacao>(
                            new PageMessage { ActualPage = filtro.NumeroPagina, PageSize = filtro.TamanhoPagina },
                            null);

            // An empty page surfaces as RegisterNotFoundException instead of an empty result, so
            // callers must catch it to treat no matches as normal.
            if (retorno == null || !retorno.HasEntities)
                throw new RegisterNotFoundException();

            return retorno;
        }

        /// <summary>
        /// Listar implementado pelo repositório
        /// </summary>
        /// <param name="oids">Lista de oids (identificadores) dos tipos de operacao que deseja receber.</param>
        /// <returns>Uma lista de tipos de operação correspondentes aos oids passados por parâmetro.</returns>
        public IList<TipoOperacao> Listar(IList<int> oids)
        {
            TipoOperacao tipoOperacaoAlias = null;
            // oids is turned into an array for IsIn; a null list throws in ToArray before any
            // query runs.
            return
                Session.QueryOver<TipoOperacao>(() => tipoOperacaoAlias)
                       .WhereRestrictionOn(() => tipoOperacaoAlias.Oid).IsIn(oids.ToArray())
                       .OrderBy(() => tipoOperacaoAlias.HierarquiaMascara)
                       .Asc
                       .List();
        }

        public string ObterIntegracao(int oidTPO, int oidTPOIntegracao)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            LogHelper.Performance<TipoOperacaoRepository>($"MANUT-559 ==> Metodo ObterIntegracao INICIO oidTPO={oidTPO} - oidTPOIntegracao={oidTPOIntegracao}", true);
            // Derived table X finds, for each descendant RSUB, the smallest NIVEL whose ancestor
            // RSUPER has an interference for the integration. The outer join keeps only the
            // interference at that level, so the lowest-level configured ancestor supplies the
            // right-trimmed VALOR.
            string consultaSql =
                @"SELECT RTRIM(I.VALOR) VALOR
            FROM TPOINTERFERENCIA I (NOLOCK)
            JOIN DESCENDENCIATPO D (NOLOCK) ON D.RSUPER = I.RTPO
            JOIN(SELECT D1.RSUB, MIN(D1.NIVEL) NIVEL
                 FROM DESCENDENCIATPO D1 (NOLOCK)
                    JOIN TPOINTERFERENCIA I1 (NOLOCK) ON I1.RTPO = D1.RSUPER
                 WHERE I1.RTPOINTEGRACAO = :oidTPOIntegracao
                 GROUP BY D1.RSUB) X ON X.RSUB = D.RSUB AND X.NIVEL = D.NIVEL
            WHERE I.OID > 7
                AND  I.RTPOINTEGRACAO = :oidTPOIntegracao
                AND D.RSUB = :oidTPO";

            // UniqueResult yields null when no row matches and expects at most one row.
            string resultadoConsulta =
                Session.CreateSQLQuery(consultaSql)
                    .SetReadOnly(true)
                    .SetInt32("oidTPOIntegracao", oidTPOIntegracao)
                    .SetInt32("oidTPO", oidTPO)
                    .UniqueResult<string>();


            // Only "S" or "N" in any case, with surrounding spaces, are normalized, e.g. " s"
            // becomes "S", while any other value is returned as read.
            if (!string.IsNullOrEmpty(resultadoConsulta) && (resultadoConsulta.ToUpper().Trim() == "S" || resultadoConsulta.ToUpper().Trim() == "N"))
            {
                resultadoConsulta = resultadoConsulta.ToUpper().Trim();
            }

            LogHelper.Performance<TipoOperacaoRepository>($"MANUT-559 ==> Metodo ObterIntegracao FIM - oidTPO={oidTPO} - oidTPOIntegracao={oidTPOIntegracao} - retorno={resultadoConsulta} - tempo={watch.Elapsed.TotalSeconds}", true);

            // A null result becomes an empty string, so callers never receive null.
            return resultadoConsulta == null ? "" : resultadoConsulta;
        }

        public bool VerificarExisteTpoIntegracao(int oidTpoIntegracao)
        {
            bool retorno = false;

            // Integration ids of 7 or less return false without touching the database.
            if (oidTpoIntegracao > 7)
            {
                // Counts rows whose VALOR equals 'S' as written, without the trim and upper-casing
                // that ObterIntegracao applies.
                string consultaBD = "SELECT COUNT(1) TOTAL FROM TPOINTERFERENCIA (NOLOCK) WHERE OID > 7 AND VALOR = 'S' AND RTPOINTEGRACAO = :oidTpoIntegracao";

                retorno = Session.CreateSQLQuery(consultaBD)
                    .SetInt64("oidTpoIntegracao", oidTpoIntegracao)
                    .UniqueResult<int>() > 0;
            }

            return retorno;
        }

        /// <summary>
        /// Keyed as "&lt;tpo-integracao&gt;", for example "&lt;12-40&gt;". Reads, Add and Clear
        /// are all locked on the Dictionary.
        /// </summary>
        private Dictionary<string, bool> CacheTestarIntegracao = new Dictionary<string, bool>();
        /// <summary>
        /// Starts at construction time, so the first TestarIntegracao call clears the empty
        /// dictionary and schedules the next clear ten minutes ahead.
        /// </summary>
        private DateTime HoraLimparCache = DateTime.Now;

        /// <summary>
        /// Testa se a integração é disponível para o tipo de operação informado.
        /// </summary>
        /// <param name="oidTpo">Id do tipo de operação</param>
        /// <param name="oidIntegracao">Id do tipo de operação integração</param>
        /// <returns>Se a integração é habilitada ou não.</returns>
        public bool TestarIntegracao(int oidTpo, int oidIntegracao)
        {
            // Expiry runs before the lookup, so an overdue cache is emptied before it is read.
            ValidarLimparCache();
            bool retorno;

            string chave = $"<{oidTpo}-{oidIntegracao}>";
            bool encontrado;
            // The lock covers only the read; the database query runs outside it, so two threads
            // missing the same key may both query.
            lock (CacheTestarIntegracao)
            {
                encontrado = CacheTestarIntegracao.TryGetValue(chave, out retorno);
            }
            if (!encontrado)
            {
                var interference = this.ObterIntegracao(oidTpo, oidIntegracao);
                // Only "S" in any case counts as enabled; empty, "N" or any other value yields
                // false, and that false is cached too.
                retorno = !String.IsNullOrEmpty(interference) && interference.ToUpper().Equals("S");

                lock (CacheTestarIntegracao)
                {
                    try
                    {
                        // Add throws when another thread stored the same key between the two
                        // locks; the empty catch drops the duplicate and the first stored value
                        // stays.
                        CacheTestarIntegracao.Add(chave, retorno);
                    }
                    catch { }
                }
            }
            return retorno;
        }

        public IList<TipoOperacao> ListarPorAtributo(string atributo)
        {
            // Matches types whose mask, number or code contains atributo anywhere, or whose Nome
            // contains its upper-cased form. A null atributo builds "%%" patterns.
            var retorno = Session.QueryOver<TipoOperacao>()
                .Where(Restrictions.Disjunction()
                    .Add(Restrictions.On<TipoOperacao>(tpo => tpo.HierarquiaMascara).IsLike("%" + atributo + "%"))
                    .Add(Restrictions.On<TipoOperacao>(tpo => tpo.HierarquiaNumero).IsLike("%" + atributo + "%"))
                    .Add(Restrictions.On<TipoOperacao>(tpo => tpo.Codigo).IsLike("%" + atributo + "%"))
                    .Add(Restrictions.On<TipoOperacao>(tpo => tpo.Nome).IsLike("%" + (atributo ?? string.Empty).ToUpper() + "%")))
                .List();

            return retorno;
        }

        public IList<int> ObterTpOsIntegracaoPorValor(int oidTpOIntegracao, string valorBuscar)
        {
            // V picks, per descendant RSUB, the smallest NIVEL at which an ancestor has a
            // non-blank VALOR for the integration. RSUB is returned only if the interference at
            // that level equals valorBuscar, so a nearer non-blank value hides the searched value
            // at a higher level.
            var retorno = Session.CreateSQLQuery(
                    @"SELECT DT.RSUB 
                FROM(SELECT RSUB, MIN(NIVEL) AS NIVEL
                        FROM DESCENDENCIATPO D (NOLOCK) 
                            JOIN( SELECT RTPO, VALOR FROM TPOINTERFERENCIA (NOLOCK) WHERE RTPOINTEGRACAO = :oidTpOIntegracao AND ISNULL(LEN(RTRIM(VALOR)), 0) > 0) I ON D.RSUPER = I.RTPO
                        GROUP BY RSUB) V 
                    JOIN DESCENDENCIATPO DT (NOLOCK) ON V.RSUB = DT.RSUB AND V.NIVEL = DT.NIVEL
                    JOIN TPOINTERFERENCIA I (NOLOCK) ON DT.RSUPER = I.RTPO
                WHERE I.RTPOINTEGRACAO = :oidTpOIntegracao AND I.VALOR = :valorBuscar ")
                    .SetInt32("oidTpOIntegracao", oidTpOIntegracao)
                    .SetString("valorBuscar", valorBuscar)
                    .List<int>();

            return retorno;
        }

        private void ValidarLimparCache(bool forcarLimparCache = false)
        {
            // The clear and the reschedule both happen under the same lock used for reads and
            // adds; the next clear is set ten minutes from now.
            if (forcarLimparCache || DateTime.Now >= HoraLimparCache)
            {
                lock (CacheTestarIntegracao)
                {
                    try
                    {
                        CacheTestarIntegracao.Clear();
                    }
                    catch { }
                    HoraLimparCache = DateTime.Now.AddMinutes(10);
                }
            }
        }

        /// <summary>
        /// When called through the Spring transaction proxy, the lookup runs at read-uncommitted
        /// isolation.
        /// </summary>
        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted)]
        public TipoOperacao ObterPorHierarquiaMascara(string hierarquiaMascara, bool somenteLeitura = true)
        {
            // A null or empty mask returns null without querying.
            if (string.IsNullOrEmpty(hierarquiaMascara)) return null;

            var query = Session.QueryOver<TipoOperacao>()
                               .Where(q => q.HierarquiaMascara == hierarquiaMascara);

            // Read-only loading means later changes to the returned entity are not flushed back by
            // the session.
            if (somenteLeitura)
                query.ReadOnly();

            // Returns null when nothing matches; more than one matching row makes the
            // unique-result call throw.
            return query.SingleOrDefault();
        }


        #endregion
    }
}
