/*
 * Lists and looks up FilialOrcamento branches through NHibernate QueryOver on the inherited
 * Session. Every list query drops branches whose Oid is 7 or lower. Most lists also keep only
 * branches linked to a user through a Utilizacao row. The parameterless ListarFiliaisAutorizadas
 * reads the user and company ids from the logged-in credential, and ListarFiliais,
 * ListarFiliaisOrcamento and ListarFiliaisRetiradaTransferencia build on it in that chain. Single
 * lookups by id or code use the NHibernate query cache, and two of them also go through
 * ApplicationCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Core.Security.Credentials;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Seguranca;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using GalraRo.Repositorios.Empresa;
using GalraRo.Security;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Core;
using GalraRo.Web.Cache;
using NHibernate.Criterion;

namespace GalraRo.Empresa.Repositorios
{
    /// <summary>
    /// Derives from RepositoryBase of Filial, yet every query here is built over FilialOrcamento.
    /// </summary>
    public class FilialOrcamentoRepository : RepositoryBase<Filial>, IFilialOrcamentoRepository
    {
        public IList<FilialOrcamento> ListarCentrosDistribuicao(List<int> filiaisAutorizadas)
        {
            FilialOrcamento filialAlias = null;
            Aditivo aditivoAlias = null;
            Pessoa pessoaAlias = null;


            // The branch must be in the given id list and have an aditivo whose DadoAdicional code
            // is 26804 and whose text is "S" or "s". Results are sorted by the aditivo's Codigo,
            // then by branch name.
            return Session
                .QueryOver(() => filialAlias)
                    .JoinAlias(() => filialAlias.Pessoa, () => pessoaAlias)
                    .JoinAlias(() => pessoaAlias.Aditivos, () => aditivoAlias)
                    .WhereRestrictionOn(() => filialAlias.Oid).IsInG(filiaisAutorizadas)
                    .Where(() => filialAlias.Oid > 7)
                    .Where(() => aditivoAlias.DadoAdicional.Codigo == 26804)
                    .WhereRestrictionOn(() => aditivoAlias.ValorTexto).IsIn(new[] { "S", "s" })
                    .OrderBy(() => aditivoAlias.Codigo).Asc
                .ThenBy(() => filialAlias.Nome).Asc
                .Cacheable()
                .List();
        }

        public IList<FilialOrcamento> ListarFiliais()
        {
            return ListarFiliaisAutorizadas();
        }

        public IList<FilialOrcamento> ListarFiliaisOrcamento(string filialPesquisa = "")
        {
            var result = ListarFiliaisAutorizadas(somenteFiliaisOrcamento: true, filialPesquisa: filialPesquisa);

            return result != null ? result.TransformList<FilialOrcamento>() : null;
        }

        public IList<FilialOrcamento> ListarFiliaisAutorizadas(int oidUsuario, int oidEmpresa)
        {
            FilialOrcamento filialAlias = null;
            

            // The WhereExists subquery keeps a branch only when some Utilizacao row has
            // OidUtilizado equal to the branch Oid and OidItem equal to the given user.
            var filiaisAutorizadas = Session.QueryOver<FilialOrcamento>(() => filialAlias)
                .Where(() => filialAlias.Oid > 7)
                .WithSubquery.WhereExists(QueryOver.Of<Utilizacao>()
                    .Where(u => u.OidUtilizado == filialAlias.Oid)
                    .Where(u => u.OidItem == oidUsuario)
                    .Select(u => u.Oid));

            // QueryOver's Where adds the restriction to the same builder, so its return value need
            // not be kept. The same holds for the conditional filters further down.
            filiaisAutorizadas.Where(() => filialAlias.OidEmpresa == oidEmpresa);

            var result = filiaisAutorizadas.OrderByAlias(() => filialAlias.Codigo).Asc
                .ThenBy(() => filialAlias.Nome).Asc
                .Cacheable().ReadOnly().List<FilialOrcamento>();

            return result;
        }

        /// <summary>
        /// Filiais autorizadas ao usuário logado ordenadas pelo código
        /// </summary>
        public IList<FilialOrcamento> ListarFiliaisAutorizadas(bool filtrarEmpresa = true, bool somenteFiliaisOrcamento = false, string filialPesquisa = "")
        {
            FilialOrcamento filialAlias = null;

            // Requires a current logged-in user; both ids are read from the "OidUsuario" and
            // "OidEmpresa" keys of its credential.
            var credential = UsuarioLogado.Current.UserCredential;

            var oidUsuarioLogado = credential.GetData<int>("OidUsuario");
            var oidEmpresa = credential.GetData<int>("OidEmpresa");

            var filiaisAutorizadas = Session.QueryOver<FilialOrcamento>(() => filialAlias)
                .Where(() => filialAlias.Oid > 7)
                .WithSubquery.WhereExists(QueryOver.Of<Utilizacao>()
                    .Where(u => u.OidUtilizado == filialAlias.Oid)
                    .Where(u => u.OidItem == oidUsuarioLogado)
                    .Select(u => u.Oid));

            // Case-insensitive prefix match on Codigo. For example, "01" matches "01", "010" and
            // "01A". The default empty string skips this filter.
            if (filialPesquisa != string.Empty) filiaisAutorizadas.WhereRestrictionOn(u => u.Codigo).IsInsensitiveLike(filialPesquisa, MatchMode.Start);

            // Drops branches whose Codigo is the empty string, which is how ListarFiliaisOrcamento
            // limits the list to budget branches.
            if (somenteFiliaisOrcamento) filiaisAutorizadas.Where(() => filialAlias.Codigo != "");

            if (filtrarEmpresa) filiaisAutorizadas.Where(() => filialAlias.OidEmpresa == oidEmpresa);

            var result = filiaisAutorizadas.OrderByAlias(() => filialAlias.Codigo).Asc
                .ThenBy(() => filialAlias.Nome).Asc
                .Cacheable().ReadOnly().List();

            return result;
        }

        public FilialOrcamento ObterFilial(int? oidFilial)
        {
            // The query runs inside the factory handed to ApplicationCache.Cachear, keyed by the
            // id. A null id makes the factory return null without touching the database.
            return ApplicationCache.Cachear(oidFilial, () =>
            {
                if (!oidFilial.HasValue) return null;

                return Session.QueryOver<FilialOrcamento>()
                    .Where(q => q.Oid == oidFilial)
                    .Cacheable().SingleOrDefault();
            });
        }

        public FilialOrcamento ObterFilial(string codigoFilial)
        {
            // A null code short-circuits to null through the ?. operator. An empty code still runs
            // the query. This overload does not use ApplicationCache.
            return codigoFilial?.Pipe(c => Session.QueryOver<FilialOrcamento>()
                .Where(q => q.Codigo == c)
                .Cacheable().SingleOrDefault());
        }

        public FilialOrcamento Obter(string codigoFilial)
        {
            return ApplicationCache.Cachear(codigoFilial, () =>
            {
                // Null or empty codes return null before any query, unlike the string overload of
                // ObterFilial.
                if ((String.IsNullOrEmpty(codigoFilial))) return null;

                return Session.QueryOver<FilialOrcamento>()
                    .Where(q => q.Codigo == codigoFilial)
                    .Cacheable().SingleOrDefault();
            });
        }

        public FilialOrcamento ObterFilialPrioritariaUsuario(Usuario usuario)
        {
            FilialOrcamento filialAlias = null;
            Aditivo aditivoAlias1 = null;
            Aditivo aditivoAlias2 = null;
            Pessoa pessoaAlias = null;

            // FiliaisAutorizadas is a comma-separated id string. For example, "8,12" becomes 8 and
            // 12 through ToInt32.
            var filiaisAutorizadasOids = usuario.FiliaisAutorizadas.Split(',').Select(f => f.ToInt32());

            // Joins the aditivo with DadoAdicional code 32002 to sort by its ValorNumerico. The
            // subquery also demands an aditivo with code 26804 whose Item.Codigo equals the branch
            // Oid and whose non-null text equals "S" in any case. Take(1) returns the branch with
            // the lowest ValorNumerico.
            return Session.QueryOver(() => filialAlias)
                .JoinAlias(() => filialAlias.Pessoa, () => pessoaAlias)
                .JoinAlias(() => pessoaAlias.Aditivos, () => aditivoAlias2)
                .WhereRestrictionOn(q => q.Oid).IsInG(filiaisAutorizadasOids)
                .Where(() => filialAlias.Oid > 7)
                .Where(() => aditivoAlias2.DadoAdicional.Codigo == 32002)
                .WithSubquery.WhereExists(
                    QueryOver.Of<Aditivo>(() => aditivoAlias1)
                    .Where(() => aditivoAlias1.Item.Codigo == filialAlias.Oid)
                    .Where(() => aditivoAlias1.DadoAdicional.Codigo == 26804)
                    .WhereRestrictionOn(() => aditivoAlias1.ValorTexto).IsNotNull
                    .WhereRestrictionOn(() => aditivoAlias1.ValorTexto).IsInsensitiveLike("S", MatchMode.Exact)
                    .Select(Projections.Property(() => aditivoAlias1.Codigo)))
                .OrderBy(() => aditivoAlias2.ValorNumerico).Asc
                .Take(1)
                .Cacheable().ReadOnly()
                .SingleOrDefault();
        }

        public IList<FilialOrcamento> ListarFiliaisRetiradaTransferencia(string codigoFilialOrcamento,
            string codigoFilialIgnorar = "", string filialPesquisa = "")
        {
            var filiais = ListarFiliaisOrcamento(filialPesquisa);

            // Filtering runs in memory over the budget branch list. For example, codes "01", "02"
            // and "03" with codigoFilialOrcamento "01" and codigoFilialIgnorar "03" leave only
            // "02".
            var listaRetorno = from f in filiais
                where f.Codigo != codigoFilialOrcamento && f.Codigo != codigoFilialIgnorar
                select f;

            return listaRetorno != null ? listaRetorno.TransformList<FilialOrcamento>() : null;
        }
    }
}
