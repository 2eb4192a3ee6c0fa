/*
 * Finds user tokens by hash and loads a user with branch and company data. ObterUsuario chains its
 * lookups: the user, then one value from the user's Utilizacao records, then the branch and
 * company repositories. It then replaces Filial and Empresa on the returned user.
 */
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Entidades.Seguranca;
using GalraRo.Repositorios.Seguranca;
using Spring.Data.NHibernate;
using System.Linq;
using NHibernate.Linq;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Seguranca.Repositorios
{
    /// <summary>
    /// Repositorio onde contém os métodos para qualquer acesso ao banco de dados.
    /// </summary>
    public class TokenUsuarioRepository : RepositoryBase<TokenUsuario>, ITokenUsuarioRepository
    {
        public TokenUsuario ObterPorHash(string hash)
        {
            // Cacheable lets repeated lookups be answered from the query cache. SingleOrDefault
            // returns null when no token has the hash.
            TokenUsuario tokenUsuario = Session.QueryOver<TokenUsuario>()
                .Where(t => t.Hash == hash)
                .Cacheable().SingleOrDefault();

            return tokenUsuario;
        }

        public Usuario ObterUsuario(int codigoUsuario)
        {
            Usuario usuario = Session.QueryOver<Usuario>()
                .Where(u => u.Codigo == codigoUsuario)
                .Cacheable().SingleOrDefault();

            if (usuario == null)
                return null;

            Utilizacao utilizadoAlias = null;

            // Take(1) keeps SingleOrDefault from failing when several records match. The result is
            // 0 when none matches.
            var utilizacao = Session.QueryOver<Utilizacao>(() => utilizadoAlias)
                .Where(() => utilizadoAlias.OidItem == codigoUsuario)
                .Where(() => utilizadoAlias.OidUnidade == 10449)
                .Select(x => x.OidUtilizado)
                .Take(1).SingleOrDefault<int>();

            // Any value of 7 or below, including the 0 from no match, leaves the user with empty
            // Filial and Empresa objects.
            if (utilizacao > 7)
            {
                Filial f = DomainBaseNoRules<Filial, IFilialRepository>.Repository.ObterPorOid(utilizacao);
                // A missing branch is replaced by a blank Filial, so its fields hold defaults; for
                // example, OidEmpresa is 0, and that is what the company lookup below receives.
                if (f == null)
                    f = new Filial();

                usuario.Filial = new FilialOrcamento()
                {
                    Codigo = f.Codigo,
                    Nome = f.Nome,
                    Oid = f.Oid,
                };

                // The company name is copied from the Pessoa whose id is the branch's OidEmpresa.
                usuario.Empresa = new Entidades.Empresa.Empresa() { Nome = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.Get(f.OidEmpresa).Nome, Oid = f.OidEmpresa };
            }
            else
            {
                usuario.Filial = new FilialOrcamento();
                usuario.Empresa = new Entidades.Empresa.Empresa();
            }

            return usuario;
        }
    }
}
