/*
 * Reads Concorrente records through the NHibernate session, either as a sorted list filtered by a
 * system parameter or as one record found by name or by code.
 */
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Repositorios.Empresa;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using System.Collections.Generic;

namespace GalraRo.Empresa.Repositorios
{
    public class ConcorrenteRepository : RepositoryBase<Concorrente>, IConcorrenteRepository
    {
        /// <summary>
        /// Listar Concorrentes
        /// </summary>
        /// <returns>Lista de Concorrentes</returns>
        public IList<Concorrente> ListarConcorrentes()
        {
            Concorrente concorrenteAlias = null;

            // The parameter check becomes "S" or "N", and only competitors whose
            // UtilizarConcorrentePorClassificacao flag equals it are listed, so one call never
            // mixes both groups.
            var isUtilizarConcorrentePorClassificacao = Parametro.Igual("UTILIZAR_CONCORRENTE_POR_CLASSIFICACAO", "S", false) ? "S" : "N";

            // Sorting by Codigo after Nome keeps the order fixed among competitors sharing a name.
            return this.Session.QueryOver(() => concorrenteAlias)
                .Where(() => concorrenteAlias.UtilizarConcorrentePorClassificacao == isUtilizarConcorrentePorClassificacao)
                .OrderBy(() => concorrenteAlias.Nome).Asc
                .ThenBy(() => concorrenteAlias.Codigo)
                    .Asc
                    .List();
        }

        /// <summary>
        /// Obtém o Concorrente pelo nome
        /// </summary>
        /// <returns>Um concorrente</returns>
        public Concorrente ObterConcorrentePorNome(string nomeConcorrente)
        {
            // Returns null when no competitor has this exact name; NHibernate throws if more than
            // one matches.
            return Session.QueryOver<Concorrente>().Where(q => q.Nome == nomeConcorrente).SingleOrDefault();
        }

        /// <summary>
        /// Obtém o Concorrente pelo codigo
        /// </summary> 
        /// <returns>Um concorrente</returns>
        public Concorrente Obter(int codigoConcorrente)
        {
            // Same lookup keyed by Codigo, null when absent.
            return Session.QueryOver<Concorrente>().Where(q => q.Codigo == codigoConcorrente).SingleOrDefault();
        }
    }
}
