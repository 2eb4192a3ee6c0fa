/*
 * Lists the states with code above 7, sorted by abbreviation and converted to contracts. The query
 * is handed to ApplicationCache.Cachear as a delegate, so it runs only when that call invokes it.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Web.Cache;

namespace GalraRo.Dominio.Repositorios
{
    public class EstadoRepository : RepositoryBase<Estado>, IEstadoRepository
    {
        public IList<EstadoContract> Listar()
        {
            return ApplicationCache.Cachear<IList<EstadoContract>>
            (
                () =>
                {
                    var listaEstadoEntidade =  Session.QueryOver<Estado>()
                                                      .Where(q => q.Codigo > 7)
                                                      .OrderBy(q => q.Sigla)
                                                      .Asc
                                                      .Cacheable()
                                                      .List();

                    // When the query returns no list, null goes back through Cachear rather than
                    // an empty list.
                    return listaEstadoEntidade != null ? listaEstadoEntidade.TransformList<EstadoContract>() : null;
                }
            );
        }
    }
}
