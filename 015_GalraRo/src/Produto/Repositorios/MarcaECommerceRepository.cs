/*
 * Finds an e-commerce brand by its code within one platform, using the NHibernate session from
 * RepositoryBase.
 */
namespace GalraRo.Produto.Repositorios
{
    #region Usings

    using System.Linq;
    using Domain.Orcamento.Entities.Produto;
    using GalraRo.Repositorios.Produto;
    using Spring.Data.NHibernate;
    using static System.String;

    #endregion Usings

    public class MarcaECommerceRepository : RepositoryBase<MarcaECommerce>, IMarcaECommerceRepository
    {
        public MarcaECommerce ObterPorCodigoPorPlataforma(int codigo, int oIdPlataforma)
        {
            MarcaECommerce marcaAlias = null;
            // Take(1) limits the query to one row, so SingleOrDefault gets at most one result and
            // does not throw on duplicate code and platform pairs. It returns null when nothing
            // matches.
            return Session.QueryOver(() => marcaAlias)
                .Where(() => marcaAlias.Codigo == codigo)
                .Where(() => marcaAlias.OidPlataforma == oIdPlataforma)
                .Take(1)
                .SingleOrDefault();
        }
    }
}
