/*
 * Looks up one Grid by module and grid name. The query is marked Cacheable so NHibernate's query
 * cache can serve repeated calls when that cache is enabled.
 */
using GalraRo.Data;
using GalraRo.Spring.Data.NHibernate;

using GalraRo.Repositorios.Seguranca;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios
{
    public class GridRepository : RepositoryBase<Grid>, IGridRepository
    {
        public Grid Obter(string modulo, string nomeGrid)
        {
            return Session.QueryOver<Grid>()
                .Where(g => g.Modulo == modulo && g.Nome == nomeGrid)
                .Cacheable()
                .SingleOrDefault();
        }
    }
}
