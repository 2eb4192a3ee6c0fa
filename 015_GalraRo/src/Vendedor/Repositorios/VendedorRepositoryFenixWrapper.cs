/*
 * Answers salesperson lookups in two ways. Most methods query the NHibernate session directly with
 * QueryOver, and several mark the query Cacheable. The Listar methods instead drive a remote
 * session object through InvokeContext2. Each of those creates an instance of a named class,
 * clears its filter and resolves field identifiers through the Enum_ calls. It then adds filters,
 * calls BuscarLista and unwraps every result with ObterValor. The key from CreateSessionInstance
 * must be passed to every later call in the same context. Each method opens and disposes its own
 * context.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Logging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Vendedor;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Vendedor;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Vendedor.Contratos;
using GalraRo.Web.Cache;
using NHibernate.Criterion;
using NHibernate.Transform;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GalraRo.Vendedor.Repositorios
{
    /// <summary>
    /// DAO para acesso ao ORM do módulo Fenix para o cadastro de vendedor
    /// </summary>
    public class VendedorRepositoryFenixWrapper : RepositoryBase<Entidades.Vendedor.Vendedor>, IVendedorRepository
    {
        /// <summary>
        /// Remote class names passed to CreateSessionInstance. The related-seller class serves the
        /// cached related list.
        /// </summary>
        private const string VendedorClasse = "Vendedor";
        private const string VendedorRelacionadoClasse = "VendedorRelacionado";

        #region métodos públicos

        /// <summary>
        /// Counts rows where the salesperson has this code and the given manager code. One or more
        /// rows means the manager supervises that salesperson.
        /// </summary>
        public bool GerenteVendedor(string codigoGerente, string codigoVendedor)
        {
            return Session.QueryOver<Entidades.Vendedor.Vendedor>()
                .Where(q => q.Codigo == codigoVendedor)
                .Where(q => q.Gerente.Codigo == codigoGerente)
                .Select(Projections.RowCount()).Cacheable().SingleOrDefault<int>() > 0;
        }

        /// <summary>
        /// Returns true when at least one salesperson names this code as manager.
        /// </summary>
        public bool Gerente(string codigoVendedor)
        {
            return Session.QueryOver<Entidades.Vendedor.Vendedor>()
                .Where(q => q.Gerente.Codigo == codigoVendedor)
                .Select(Projections.RowCount()).Cacheable().SingleOrDefault<int>() > 0;
        }

        /// <summary>
        /// Builds the query in steps and always orders it by name ascending. The rows are then
        /// mapped to VendedorContract.
        /// </summary>
        public IList<VendedorContract> Obter(string codigoFilial = null, bool? relaciona = null, bool? trazerInativos = false)
        {
            var q = Session.QueryOver<Entidades.Vendedor.Vendedor>()
                    .OrderBy(x => x.Nome).Asc;

            // A null, empty or whitespace branch code adds no branch filter.
            if (codigoFilial != null && !String.IsNullOrWhiteSpace(codigoFilial))
                q.Where(x => x.Filial.Codigo == codigoFilial);

            // Null leaves the flag unfiltered, true keeps "S" and false keeps "N".
            if (relaciona != null)
            {
                if ((bool)relaciona)
                    q.Where(x => x.Relaciona == "S");

                if (!(bool)relaciona)
                    q.Where(x => x.Relaciona == "N");
            }

            // With the default false, inactive rows are dropped and a null flag counts as active.
            // Both null and true skip this filter and return inactive rows too.
            if (trazerInativos != null && (bool)trazerInativos == false)
            {
                q.Where(x => x.Inativo == false || x.Inativo == null);
            }

            return q.List<Entidades.Vendedor.Vendedor>()?.TransformList<VendedorContract>();
        }

        /// <summary>
        /// Returns the page message itself, sized by TamanhoPagina and NumeroPagina. The other
        /// remote lookups return only its entity list.
        /// </summary>
        public GalraRo.Data.Pagging.PageMessage<Entidades.Vendedor.Vendedor> Listar(GalraRo.Comum.Contratos.FiltrosListarVendedoresContract filtros)
        {
            using (var ic = InvokeContext2.GetForCurrentUser())
            {
                var key = ic.CreateSessionInstance(VendedorClasse).ObterValor();
                // Clearing the filter first keeps filters from earlier use of the instance out of
                // this search.
                ic.CallInstanceMethod(key, "LimparFiltro", null).ObterValor();
                var campoCodigo = ic.CallInstanceMethod<string>(key, "Enum_CodigoVendedor", null, "oEnum").ObterValor();
                var campoDescricao = ic.CallInstanceMethod<string>(key, "Enum_NomeVendedor", null, "oEnum").ObterValor();

                // Code and name filters are added only when non-empty. When both are given, both
                // apply.
                if (!string.IsNullOrEmpty(filtros.Codigo))
                    ic.CallInstanceMethod(key, "AdicionarFiltro", new object[] { campoCodigo, filtros.Codigo }).ObterValor();
                if (!string.IsNullOrEmpty(filtros.Nome))
                    ic.CallInstanceMethod(key, "AdicionarFiltro", new object[] { campoDescricao, filtros.Nome }).ObterValor();

                return ic.CallInstanceMethodGetPageMessage<Entidades.Vendedor.Vendedor>(
                    key,
                    "BuscarLista", null, null, filtros.TamanhoPagina, filtros.NumeroPagina).ObterValor();
            }
        }

        public IList<Entidades.Vendedor.Vendedor> ListarPorFilial(string codigoFilial)
        {
            using (var ic = InvokeContext2.GetForCurrentUser())
            {
                var key = ic.CreateSessionInstance(VendedorClasse).ObterValor();
                // The branch filter is added unconditionally, even for a null or empty code. The
                // result is null when the page or its entities are null.
                var campoCodigo = ic.CallInstanceMethod<string>(key, "Enum_CodigoFilial", null, "oEnum").ObterValor();
                ic.CallInstanceMethod(key, "LimparFiltro", null).ObterValor();
                ic.CallInstanceMethod(key, "AdicionarFiltro", new object[] { campoCodigo, codigoFilial }).ObterValor();

                return ic.CallInstanceMethodGetPageMessage<Entidades.Vendedor.Vendedor>(
                    key,
                    "BuscarLista").ObterValor()?.Entities?.ToList();
            }
        }

        /// <summary>
        /// This is a case-insensitive prefix match: "ana" finds "Ana Paula" but not "Mariana".
        /// </summary>
        public IList<Entidades.Vendedor.Vendedor> ListarPorNome(string nome)
        {
            Entidades.Vendedor.Vendedor vendedorAlias = null;
            return Session.QueryOver<Entidades.Vendedor.Vendedor>(() => vendedorAlias)
                .WhereRestrictionOn(() => vendedorAlias.Nome).IsInsensitiveLike(nome, MatchMode.Start).List();
        }

        /// <summary>
        /// The two JoinAlias calls are inner joins. A salesperson lacking a person or item record
        /// is left out, and the prefix match runs on the item's name.
        /// </summary>
        public IList<Entidades.Vendedor.Vendedor> ListarPorNomePessoa(string nome)
        {
            Pessoa pessoaAlias = null;
            Entidades.Vendedor.Vendedor vendedorAlias = null;
            Item itemAlias = null;

            return Session.QueryOver<Entidades.Vendedor.Vendedor>(() => vendedorAlias)
                .JoinAlias(() => vendedorAlias.Pessoa, () => pessoaAlias)  // campo pessoa
                .JoinAlias(() => pessoaAlias.Item, () => itemAlias)  // campo item
                .WhereRestrictionOn(() => itemAlias.Nome).IsInsensitiveLike(nome, MatchMode.Start).List();
        }

        /// <summary>
        /// Busca os vendedores subordinados ao vendedor do código informado, usando Fenix.
        /// </summary>
        /// <param name="codigoVendedor">Código do vendedor gerente</param>
        public IList<Entidades.Vendedor.Vendedor> ListarSubordinadosVendedor(string codigoVendedor)
        {
            // Each debug line logs the elapsed time since the start, labelled A to G. This shows
            // which remote call takes longest.
            var log = new LogMU("VendedorRepository");
            Stopwatch st = new Stopwatch();
            st.Start();

            log.Debug($"A: {GetHumanReadableTime.Format(st.ElapsedMilliseconds)}");
            using (var ic = InvokeContext2.GetForCurrentUser())
            {
                log.Debug($"B: {GetHumanReadableTime.Format(st.ElapsedMilliseconds)}");
                var key = ic.CreateSessionInstance(VendedorClasse).ObterValor();
                log.Debug($"C: {GetHumanReadableTime.Format(st.ElapsedMilliseconds)}");
                var campoCodigoGerente = ic.CallInstanceMethod<string>(key, "Enum_CodigoVendedorGerente", null, "oEnum").ObterValor();
                log.Debug($"D: {GetHumanReadableTime.Format(st.ElapsedMilliseconds)}");
                ic.CallInstanceMethod(key, "LimparFiltro", null).ObterValor();
                log.Debug($"E: {GetHumanReadableTime.Format(st.ElapsedMilliseconds)}");
                // With an empty code no manager filter is added, so the list is not restricted to
                // any manager's subordinates.
                if (!String.IsNullOrEmpty(codigoVendedor))
                    ic.CallInstanceMethod(key, "AdicionarFiltro", new object[] { campoCodigoGerente, codigoVendedor }).ObterValor();
                log.Debug($"F: {GetHumanReadableTime.Format(st.ElapsedMilliseconds)}");
                var ret = ic.CallInstanceMethodGetPageMessage<Entidades.Vendedor.Vendedor>(
                    key,
                    "BuscarLista").ObterValor()?.Entities?.ToList();
                log.Debug($"G: {GetHumanReadableTime.Format(st.ElapsedMilliseconds)}");
                return ret;
            }
        }
        
        /// <summary>
        /// The branch filter is always added. The manager filter is added only for a non-empty
        /// salesperson code, so an empty code lists the whole branch.
        /// </summary>
        public IList<Entidades.Vendedor.Vendedor> ListarSubordinadosVendedorPorFilial(string codigoVendedor, object codigoFilial)
        {
            using (var ic = InvokeContext2.GetForCurrentUser())
            {
                var key = ic.CreateSessionInstance(VendedorClasse).ObterValor();
                var campoCodigoFilial = ic.CallInstanceMethod<string>(key, "Enum_CodigoFilial", null, "oEnum").ObterValor();
                var campoCodigoGerente = ic.CallInstanceMethod<string>(key, "Enum_CodigoVendedorGerente", null, "oEnum").ObterValor();
                ic.CallInstanceMethod(key, "LimparFiltro", null).ObterValor();
                ic.CallInstanceMethod(key, "AdicionarFiltro", new object[] { campoCodigoFilial, codigoFilial }).ObterValor();
                if (!String.IsNullOrEmpty(codigoVendedor))
                    ic.CallInstanceMethod(key, "AdicionarFiltro", new object[] { campoCodigoGerente, codigoVendedor }).ObterValor();

                return ic.CallInstanceMethodGetPageMessage<Entidades.Vendedor.Vendedor>(
                    key,
                    "BuscarLista").ObterValor()?.Entities?.ToList();
            }
        }

        /// <summary>
        /// Busca os vendedores da base de dados, mantendo o resultado em cache
        /// </summary>
        /// <returns>Lista de vendedores da base de dados</returns>
        public IList<Entidades.Vendedor.Vendedor> ListarVendedoresRelacionados()
        {
            // The list is built once and served from the application cache afterwards, so new or
            // changed salespeople do not show until the cache entry is dropped. The related-seller
            // class lists only the salespeople marked as related.
            return ApplicationCache.Cachear(() =>
            {
                // No filter is set. BuscarLista returns whatever the related-seller class lists by
                // default.
                using (var ic = InvokeContext2.GetForCurrentUser())
                {
                    var key = ic.CreateSessionInstance(VendedorRelacionadoClasse).ObterValor();
                    return ic.CallInstanceMethodGetPageMessage<Entidades.Vendedor.Vendedor>(
                    key,
                    "BuscarLista").ObterValor()?.Entities?.ToList();
                }
            });
        }

        /// <summary>
        /// SingleOrDefault returns null when no row matches and throws when the code matches more
        /// than one row.
        /// </summary>
        public Entidades.Vendedor.Vendedor Obter(string codigo)
        {
            return Session.QueryOver<Entidades.Vendedor.Vendedor>().Where(q => q.Codigo == codigo).Cacheable().SingleOrDefault();
        }

        public Entidades.Vendedor.Vendedor Obter(double codigoPessoa)
        {
            Entidades.Vendedor.Vendedor retorno = null;
            // Codes of 7 or below return null without querying. For example, 7 gives null and 8
            // runs the lookup by person code.
            if (codigoPessoa > 7)
            {
                retorno = Session.QueryOver<Entidades.Vendedor.Vendedor>()
               .Where(q => q.Pessoa.Codigo == codigoPessoa).Cacheable().SingleOrDefault();
            }
            return retorno;
        }

        /// <summary>
        /// Returns the value of the salesperson's first e-mail contact, or null when none exists.
        /// </summary>
        public string ObterEmailPrincipal(string codigoVendedor)
        {
            Entidades.Vendedor.Vendedor vendedorAlias = null;
            Comunicacao comunicacaoAlias = null;

            return Session.QueryOver<Entidades.Vendedor.Vendedor>(() => vendedorAlias)
                .JoinAlias(() => vendedorAlias.Comunicacoes, () => comunicacaoAlias) // campo comunicacoes
                .Where(() => vendedorAlias.Codigo == codigoVendedor)
                .Where(() => comunicacaoAlias.Item.Codigo == vendedorAlias.Pessoa.Codigo) // item da comunicação
                .WhereRestrictionOn(() => comunicacaoAlias.Tipo).IsInG<TipoComunicacao>(new List<TipoComunicacao>() { TipoComunicacao.EmailComunicacao, TipoComunicacao.EmailComunicacaoNFe })
                .Select(Projections.Property(() => comunicacaoAlias.Valor))
                .OrderBy(() => comunicacaoAlias.Tipo).Asc.OrderBy(() => comunicacaoAlias.Codigo).Asc.Take(1)
                .SingleOrDefault<string>();
        }

        /// <summary>
        /// The password is compared exactly as given, with no encryption applied. Take(1) keeps a
        /// single row when several salespeople share the value.
        /// </summary>
        public Entidades.Vendedor.Vendedor ObterPorSenha(string senha)
        {
            return Session.QueryOver<Entidades.Vendedor.Vendedor>()
                .Where(q => q.SenhaVendedor == senha).Cacheable().Take(1)
                .SingleOrDefault();
        }
        #endregion
    }
}
