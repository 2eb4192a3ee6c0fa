/*
 * Resolves configuration parameters by internal name to text values for a general, company, branch
 * or user scope. ObterParametro(nomeInterno) reads the scope type through ObterTipoParametro,
 * takes the matching oid from the logged-in user's credential and passes it to _ObterParametro.
 * _ObterParametro runs one SQL query that falls back from the item's own value to an integration
 * branch's value, and then to the general row. Type and value lookups are wrapped in either the
 * application cache or the user cache, as Core.CacheConfig selects. Other methods read one item's
 * value without fallback, count configured values, or overwrite a parameter everywhere.
 */
using NHibernate.Transform;
using NHibernate.Criterion;
using NHibernate;
using Spring.Transaction.Interceptor;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Data;
using GalraRo.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;

using GalraRo.Repositorios;
using GalraRo.Web.Cache;
using System.Linq.Expressions;
using GalraRo.Security;
using Newtonsoft.Json;
using GalraRo.Core.Exceptions;

namespace GalraRo.Dominio.Repositorios
{
    public class ParametroRepository : GalraRo.Spring.Data.NHibernate.RepositoryBase<Parametro>, IParametroRepository
    {
        private const string ParametroClasse = "ParametroFenix";
        private Dictionary<string, string> CacheParametro = new Dictionary<string, string>();
        private Dictionary<string, int> CacheTipoParametro = new Dictionary<string, int>();
        /// <summary>
        /// Deadline used by ValidarLimparCache. It starts at construction time, so the first call
        /// always clears; each clear then moves the deadline 10 minutes ahead.
        /// </summary>
        private DateTime HoraLimparCache = DateTime.Now;

        /// <summary>
        /// Empties both dictionaries when forced or once the deadline has passed, then sets the
        /// next deadline. The locks are taken in the order CacheParametro then CacheTipoParametro,
        /// and any other code that locks both must keep that same order.
        /// </summary>
        public void ValidarLimparCache(bool forcarLimparCache = false)
        {
            if (forcarLimparCache || DateTime.Now >= HoraLimparCache)
            {
                lock (CacheParametro)
                {
                    try { CacheParametro.Clear(); } catch { }

                    lock (CacheTipoParametro)
                    {
                        try { CacheTipoParametro.Clear(); } catch { }
                        HoraLimparCache = DateTime.Now.AddMinutes(10);
                    }
                }
            }
        }

        /// <summary>
        /// Parameter value for the logged-in user. The scope type stored for the name decides which
        /// credential oid is used as the item. For example, a Filial-type parameter reads the row
        /// for the user's OidFilial, and a Usuario-type parameter reads the row for OidUsuario.
        /// </summary>
        public string ObterParametro(string nomeInterno)
        {
            // Without a user or credential there is no oid to resolve, so the call logs the name
            // and throws DomainLayerException instead of returning a default.
            if (UsuarioLogado.Current == null || UsuarioLogado.Current.UserCredential == null)
            {
                Core.Logging.LogMU log = new Core.Logging.LogMU("ParametroRepository.ObterParametro - " + nomeInterno);
                Core.Logging.LogHelper.Error<ParametroRepository>($"não existe usuário logado - não é possível obter parâmetro [{nomeInterno}]");
                throw new Core.Exceptions.DomainLayerException($"não existe usuário logado - não é possível obter parâmetro [{nomeInterno}]");
            }

            var u = UsuarioLogado.Current.UserCredential;
            int oidEmpresa = u.GetData<int>("OidEmpresa");
            int oidFilial = u.GetData<int>("OidFilial");
            int oidUsuario = u.GetData<int>("OidUsuario");

            // A name with no stored type comes back as TipoParametro 0, because ObterTipoParametro
            // casts the default int.
            var tipoParametro = ObterTipoParametro(nomeInterno);
            int oid;

            switch ((TipoParametro)tipoParametro)
            {
                case TipoParametro.Gerais:
                    // General parameters read the general row, oid 1.
                    oid = 1;
                    break;
                case TipoParametro.Empresa:
                    oid = oidEmpresa;
                    break;
                case TipoParametro.Filial:
                    oid = oidFilial;
                    break;
                case TipoParametro.Usuario:
                    oid = oidUsuario;
                    break;
                // A type whose text is "0" gets the not-found message; any other unlisted type
                // gets a message naming it. Both cases end in AuthenticationFailureException, so
                // no query runs.
                default:
                    var mensagemErro = $"Erro ao obter parâmetro {nomeInterno} - Não está preparado para parâmetro do tipo {tipoParametro.ToString()}";

                    if (tipoParametro.ToString() == "0")
                        mensagemErro = $"Erro ao obter parâmetro {nomeInterno} - Parâmetro não encontrado.";

                    throw new AuthenticationFailureException(mensagemErro);
            }

            // An oid of 0 or 7 is only logged as an error; the lookup below still runs with that
            // oid.
            if (oid == 0 || oid == 7)
            {
                Core.Logging.LogHelper.Error<ParametroRepository>($"Não foi encontrado ou passado o oid para buscar o Parametro [{nomeInterno}] ");
            }
            // Goes straight to _ObterParametro, which still places its result in the configured
            // cache under (nomeInterno, oid).
            return _ObterParametro(nomeInterno, oid);
        }

        /// <summary>
        /// Reads a parameter for an explicit item oid and skips the user and type checks. The
        /// result goes through the configured cache under the tuple (nomeInterno, oid).
        /// </summary>
        public string ObterParametro(string nomeInterno, int oid)
        {
            // The application-versus-user cache choice is repeated in each caching method here, so
            // changing the policy means changing every one of them.
            if (Core.CacheConfig.CacheParametros == Core.CacheParametros.ApplicationCache)
            {
                return ApplicationCache.Cachear((nomeInterno, oid), () => _ObterParametro(nomeInterno, oid));
            }
            else
            {
                return UsuarioLogadoCache.Cachear((nomeInterno, oid), () => _ObterParametro(nomeInterno, oid));
            }
        }

        /// <summary>
        /// Finds a parameter's scope by joining Aditivo to DadoAdicional and its Tipo category,
        /// then projecting the code of the category's item. The query needs at least one Aditivo
        /// for that category; with none, SingleOrDefault&lt;int&gt; gives 0, which is cast to
        /// TipoParametro 0.
        /// </summary>
        public TipoParametro ObterTipoParametro(string nome)
        {

            Func<TipoParametro> func = () =>
            {
                Aditivo aditivoAlias = null;
                DadoAdicional dadoAdicionalAlias = null;
                Categoria categoriaAlias = null;

                // Many Aditivo rows share one category, so Take(1) keeps the projection to a
                // single value.
                int codigoTipoParametro = this.Session
                    .QueryOver<Aditivo>((() => aditivoAlias))
                    .JoinAlias(() => aditivoAlias.DadoAdicional, (() => dadoAdicionalAlias))
                    .JoinAlias(() => dadoAdicionalAlias.Tipo, (() => categoriaAlias))
                    .Where((() => categoriaAlias.NomeInterno == nome))
                    .Select(Projections.Property(() => categoriaAlias.Item.Codigo))
                    .Take(1).Cacheable().SingleOrDefault<int>();

                return (TipoParametro)codigoTipoParametro;
            };

            // Cached by name alone, since the scope type depends only on the parameter name and
            // not on the item.
            if (Core.CacheConfig.CacheParametros == Core.CacheParametros.ApplicationCache)
            {
                return ApplicationCache.Cachear(nome, func);
            }
            else
            {
                return UsuarioLogadoCache.Cachear(nome, func);
            }
        }


        /// <summary>
        /// Returns the text stored for one parameter on exactly one item, or an empty string when
        /// there is none. It uses neither the caches nor the integration and general fallbacks of
        /// _ObterParametro.
        /// </summary>
        public string ObterParametroIndividual(string nomeInterno, int oidItem)
        {
            Aditivo aditivoAlias = null;
            DadoAdicional dadoAdicionalAlias = null;
            Categoria categoriaAlias = null;

            string valor = this.Session
                .QueryOver<Aditivo>((() => aditivoAlias))
                .JoinAlias(() => aditivoAlias.DadoAdicional, (() => dadoAdicionalAlias))
                .JoinAlias(() => dadoAdicionalAlias.Tipo, (() => categoriaAlias))
                .Where((() => aditivoAlias.Item.Codigo == oidItem))
                .Where((() => categoriaAlias.NomeInterno == nomeInterno))
                .OrderBy((() => aditivoAlias.Item.Codigo)).Desc
                .Select(Projections.Property(() => aditivoAlias.ValorTexto))
                .Take(1).SingleOrDefault<string>();

            return valor ?? string.Empty;
        }

        /// <summary>
        /// Writes the same text into every Aditivo of the named parameter, across all items.
        /// </summary>
        [TransactionAttribute(System.Data.IsolationLevel.ReadUncommitted)]
        public void AlterarValorTodosParametroParaTesteUnitarioWeb(string nomeInterno, string valor)
        {
            Aditivo aditivoAlias = null;
            DadoAdicional dadoAdicionalAlias = null;
            Categoria categoriaAlias = null;

            IList<Aditivo> lista =
                this.Session
                    .QueryOver<Aditivo>((() => aditivoAlias))
                        .JoinAlias(() => aditivoAlias.DadoAdicional, (() => dadoAdicionalAlias))
                        .JoinAlias(() => dadoAdicionalAlias.Tipo, (() => categoriaAlias))
                        .Where((() => categoriaAlias.NomeInterno == nomeInterno))
                    .List<Aditivo>();

            foreach (Aditivo aditivo in lista)
            {
                aditivo.ValorTexto = valor;

                // Each row is saved and flushed on its own, so each change is sent to the database
                // before the next row is changed.
                aditivo.SaveOrUpdate();
                aditivo.Flush();
            }


        }

        /// <summary>
        /// Tells whether any item (RITEM above 0 and not 7) holds a value for the named parameter.
        /// Only categories whose parent is listed under 2020 in DESCENDENCIA are counted, which is
        /// the same filter _ObterParametro uses.
        /// </summary>
        public bool VerificarSeExisteAlgumParametroConfigurado(string nomeInterno, string valorValidar = null)
        {
            string sql = @"SELECT count(1) AS QUANTIDADE
                FROM CATEGORIA C (NOLOCK)
                    JOIN DADOADICIONAL D (NOLOCK) ON C.OID = D.RTIPO
                    JOIN ADITIVO A (NOLOCK) ON D.OID = A.RDEFINICAO
                WHERE C.OID > 7

                     AND A.RITEM > 0 AND A.RITEM <> 7
                    AND EXISTS(SELECT 1 FROM DESCENDENCIA DESCEND (NOLOCK) WHERE DESCEND.RSUPER = 2020 AND C.RSUPER = DESCEND.RSUB )
                    AND C.NOMEINTERNO = :nomeInterno";

            // With a value to check, only rows holding exactly that value count; with null or
            // empty, any non-empty value counts. For example, valorValidar "S" matches SVALOR "S"
            // but not "N".
            if (valorValidar != null && valorValidar != string.Empty)
            {
                sql = sql + $@"
   AND A.SVALOR = :valorValidar ";

            }
            else
            {
                sql = sql + $@"
   AND A.SVALOR <> '' AND A.SVALOR IS NOT NULL";
            }

            var queryParametroGeral = Session.CreateSQLQuery(sql).AddScalar("QUANTIDADE", NHibernate.NHibernateUtil.Int32);

            queryParametroGeral.SetString("nomeInterno", nomeInterno);

            // Bound under the same condition that added :valorValidar to the SQL, so the query
            // text and its parameters stay in step.
            if (valorValidar != null && valorValidar != string.Empty)
                queryParametroGeral.SetString("valorValidar", valorValidar);


            // AddScalar types QUANTIDADE as Int32, so UniqueResult<int> reads the count directly.
            int quantidade = queryParametroGeral.UniqueResult<int>();

            return quantidade > 0;

        }

        /// <summary>
        /// Core value lookup for one parameter name and one item oid, with fallbacks. The result is
        /// handed to the configured cache under the key (nomeInterno, oidItem).
        /// </summary>
        private string _ObterParametro(string nomeInterno, int oidItem)
        {
            Func<string> func = () =>
            {
                string retorno = string.Empty;
                string comentario = " - Cache ";
                // A is this item's value and GERAL the value on item 1. A1 reads this item's
                // numeric value of definition 31591, but only when the category's parent is the
                // Filial type. INTEGRACAO is this parameter's value on the item whose oid A1
                // holds. UniqueResult expects one row for the name.
                object parametro =
                    this.Session.CreateSQLQuery(
                        $@"SELECT A.SVALOR VALOR, GERAL.SVALOR VALORGERAL, INTEGRACAO.SVALOR VALORINTEGRACAO, C.RSUPER
                FROM CATEGORIA C (NOLOCK)
                    JOIN DADOADICIONAL D (NOLOCK) ON C.OID = D.RTIPO
                    LEFT JOIN ADITIVO A (NOLOCK) ON D.OID = A.RDEFINICAO AND A.RITEM = :oidItem
                    LEFT JOIN ADITIVO GERAL (NOLOCK) ON D.OID = GERAL.RDEFINICAO AND GERAL.RITEM = 1
                    LEFT JOIN ADITIVO A1 (NOLOCK)  ON A1.RDEFINICAO = 31591 AND A1.RITEM = :oidItem AND C.RSUPER = {(int)TipoParametro.Filial} AND A1.SVALOR <> '' AND ISNUMERIC(A1.SVALOR) = 1
                    LEFT JOIN ADITIVO INTEGRACAO (NOLOCK) ON INTEGRACAO.RDEFINICAO = D.OID AND INTEGRACAO.RITEM = A1.SVALOR
                WHERE C.OID > 7
                    AND EXISTS(SELECT 1 FROM DESCENDENCIA DESCEND (NOLOCK) WHERE DESCEND.RSUPER = 2020 AND C.RSUPER = DESCEND.RSUB )
                    AND C.NOMEINTERNO = :nomeInterno").AddScalar("VALOR", NHibernate.NHibernateUtil.String).AddScalar("VALORGERAL", NHibernate.NHibernateUtil.String).AddScalar("VALORINTEGRACAO", NHibernate.NHibernateUtil.String).AddScalar("RSUPER", NHibernate.NHibernateUtil.Int32)
                            .SetString("nomeInterno", nomeInterno)
                            .SetInt32("oidItem", oidItem)
                        .UniqueResult();

                // Columns are read by position: index 0 is the item's own value, index 1 the
                // general value, index 2 the integration value and index 3 the category's parent.
                string valorItemSemIntegracao = (string)((dynamic)parametro)[0];
                string valorNaItemIntegracao = (string)((dynamic)parametro)[1];
                string valorNaItem = (string)((dynamic)parametro)[2];
                int oidPai = (int)((dynamic)parametro)[3];

                comentario = string.Empty;
                retorno = (valorItemSemIntegracao != null && valorItemSemIntegracao != string.Empty) ? valorItemSemIntegracao : string.Empty;

                // For Filial-type parameters other than FILIAL_INTEGRAR_ESTOQUE_MOVIMENTACAO
                // (compared in upper case), an empty own value falls back to the integration
                // item's value.
                if (oidPai == (int)TipoParametro.Filial && nomeInterno.ToUpper() != "FILIAL_INTEGRAR_ESTOQUE_MOVIMENTACAO")
                {
                    if ((retorno == null || retorno == string.Empty) && (valorNaItem != null && valorNaItem != string.Empty))
                    {
                        retorno = valorNaItem;
                        comentario = " - Pegou parâmetro da filial integração";
                    }
                }

                // A value still empty falls back to the general row. For example, own "",
                // integration "" and general "N" give "N".
                if ((retorno == null || retorno == string.Empty) && (valorNaItemIntegracao != null && valorNaItemIntegracao != string.Empty))
                {
                    retorno = valorNaItemIntegracao;
                }

                // The lower-case flags "s" and "n" become "S" and "N"; every other value keeps its
                // case.
                if (retorno.ToString() == "s" || retorno.ToString() == "n")
                    retorno = retorno.ToUpper();

                retorno = retorno == null ? "" : retorno;
                // Logged only when GravarLogSql is set; comentario marks a value taken from the
                // integration item.
                if (Core.Logging.LogHelper.GravarLogSql) Core.Logging.LogHelper.Performance<ParametroRepository>($"Parâmetro: '{nomeInterno}'= '{retorno}' - Item: {oidItem.ToString()}{comentario}", true);

                return retorno ?? "";
            };

            // The query runs inside func, so whether it runs on a given call is up to the selected
            // cache.
            if (Core.CacheConfig.CacheParametros == Core.CacheParametros.ApplicationCache)
            {
                return ApplicationCache.Cachear((nomeInterno, oidItem), func);
            }
            else
            {
                return UsuarioLogadoCache.Cachear((nomeInterno, oidItem), func);
            }
        }
    }
}
