/*
 * Reads Classe entities through the NHibernate session inherited from RepositoryBase: one overload
 * returns every class ordered by Descricao, the other adds a restriction for each filled filter
 * field and pages the result by the requested page number and size.
 */
namespace GalraRo.Produto.Repositorios
{
    using GalraRo.Comum.Contratos;
    using GalraRo.Data.Pagging;
    using GalraRo.Entidades.Produto;
    using GalraRo.Infrastructure.Data.NH;
    using GalraRo.Produto.Contratos;
    using GalraRo.Repositorios.Produto;
    using GalraRo.Spring.Data.NHibernate;
    using NHibernate.Criterion;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Provê mecanismo de persistência para os Classes do módulo Produto
    /// </summary>
    public class ClasseRepository : RepositoryBase<Classe>, IClasseRepository
    {
        /// <summary>
        /// Retorna todas as classes
        /// </summary>
        /// <returns>Lista de entidades Classe</returns>
        public IList<Classe> Listar()
        {
            // Unfiltered and unpaged, so every row is loaded.
            return this.Session
                        .QueryOver<Classe>()
                        .OrderBy(q => q.Descricao).Asc
                        .List();
        }

        /// <summary>
        /// Retorna classes por filtro paginadas.
        /// </summary>
        /// <param name="filtros">Filtros de busca.</param>
        /// <returns>Lista de classes paginadas.</returns>
        public PageMessage<Classe> Listar(FiltrosListarClassesContract filtros)
        {
            var query = this.Session.QueryOver<Classe>();

            // A null or empty code adds no restriction; otherwise the match is exact.
            if (!string.IsNullOrEmpty(filtros.Codigo))
                query.Where(q => q.Codigo == filtros.Codigo);

            // Case-insensitive substring match, so "ferr" finds "Ferragens".
            if (!string.IsNullOrEmpty(filtros.Descricao))
                query.WhereRestrictionOn(q => q.Descricao)
                     .IsInsensitiveLike(filtros.Descricao, MatchMode.Anywhere);

            // Null and false both leave Analitico unrestricted; only true narrows to rows stored
            // as 1.
            if (filtros.Analitico.HasValue && filtros.Analitico.Value)
                query.Where(q => q.Analitico == 1);

            if (filtros.AtualizadoAPartirDe.HasValue)
            {
                // Inclusive lower bound on the update time.
                query.Where(q => q.AtualizadoEm >= filtros.AtualizadoAPartirDe);
            }

            // Filters combine with AND, since each Where adds to the same query.
            return query.Page<Classe>(new PageMessage
            {
                ActualPage = filtros.NumeroPagina,
                PageSize = filtros.TamanhoPagina,
            });
        }
    }
}
