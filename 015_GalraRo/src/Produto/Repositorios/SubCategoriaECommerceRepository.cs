/*
 * Finds an e-commerce subcategory by its code within one platform, using the NHibernate session
 * from RepositoryBase.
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

    public class SubCategoriaECommerceRepository : RepositoryBase<SubCategoriaECommerce>, ISubCategoriaECommerceRepository
    {
        public SubCategoriaECommerce ObterPorCodigoPorPlataforma(int codigo, int oIdPlataforma)
        {
            SubCategoriaECommerce subCategoriaAlias = null;
            // Both conditions must hold. Take(1) keeps SingleOrDefault from throwing when code and
            // platform match more than one row; it returns null when no row matches.
            return Session.QueryOver(() => subCategoriaAlias)
                .Where(() => subCategoriaAlias.Codigo == codigo)
                .Where(() => subCategoriaAlias.OidPlataforma == oIdPlataforma)
                .Take(1)
                .SingleOrDefault();
        }
    }
}
