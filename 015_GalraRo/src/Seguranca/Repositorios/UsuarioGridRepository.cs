/*
 * Fetches the font-size settings row that a user holds for one grid, through a cacheable query on
 * the user and grid codes.
 */
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Entidades.Seguranca;
using GalraRo.Repositorios.Seguranca;
using Spring.Data.NHibernate;
using System.Linq;
using NHibernate.Linq;

namespace GalraRo.Seguranca.Repositorios
{
    /// <summary>
    /// Repositorio onde contém os métodos para qualquer acesso ao banco de dados.
    /// </summary>
    public class UsuarioGridRepository : RepositoryBase<UsuarioGrid>, IUsuarioGridRepository
    {
        public UsuarioGrid Obter(int idGrid, int oidUsuario)
        {

            // Take(1) keeps SingleOrDefault from failing if several rows share the pair, because
            // only the identity Id is the key. The result is null when none matches. Note that the
            // grid code is the first parameter.
            UsuarioGrid result = Session.QueryOver<UsuarioGrid>()
                .Where(q => q.Usuario.Codigo == oidUsuario)
                .Where(q => q.Grid.Codigo == idGrid)
                .Take(1)
                .Cacheable()
                .SingleOrDefault<UsuarioGrid>();


            return result;
        }

    }
}
