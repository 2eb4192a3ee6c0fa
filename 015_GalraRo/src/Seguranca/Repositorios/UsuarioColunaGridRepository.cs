/*
 * Reads a user's column-selection rows for grids: either every row for one grid, or the single row
 * for one column. Both queries filter on the user code, which is part of the composite key, and
 * both are cacheable.
 */
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Entidades.Seguranca;
using GalraRo.Repositorios.Seguranca;
using NHibernate.Criterion;
using Spring.Data.NHibernate;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Linq;

namespace GalraRo.Seguranca.Repositorios
{
    /// <summary>
    /// Repositorio onde contém os métodos para qualquer acesso ao banco de dados.
    /// </summary>
    public class UsuarioColunaGridRepository : RepositoryBase<UsuarioColunaGrid>, IUsuarioColunaGridRepository
    {
        public IList<UsuarioColunaGrid> ListarColunas(int codigoUsuario, int codigoGrid)
        {
            ColunaGrid colunaAlias = null;

            // The join through colunaAlias is needed because the grid code lives on ColunaGrid,
            // not on UsuarioColunaGrid. The result is an empty list when the user has no rows for
            // that grid.
            IList<UsuarioColunaGrid> result = Session.QueryOver<UsuarioColunaGrid>()
                .JoinAlias(u => u.Coluna, () => colunaAlias)
                .Where(u => u.CodigoUsuario == codigoUsuario && colunaAlias.Grid.Codigo == codigoGrid)
                .Cacheable()
                .List();

            return result;

        }

        public UsuarioColunaGrid ObterColuna(int codigoUsuario, int codigoColuna)
        {

            // User and column together form the composite key, so at most one row matches. The
            // result is null when none does.
            UsuarioColunaGrid result = Session.QueryOver<UsuarioColunaGrid>()
                .Where(u => u.CodigoUsuario == codigoUsuario && u.Coluna.Codigo == codigoColuna).Cacheable()
                .SingleOrDefault();

            return result;
        }
    }
}
