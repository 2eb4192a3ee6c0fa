namespace GalraRo.Produto.Repositorios
{
    using GalraRo.Infrastructure.Data.NH;
    using GalraRo.Repositorios.Produto;
    using GalraRo.Domain.Orcamento.Entities.Produto;
    using GalraRo.Spring.Data.NHibernate;
    using System.Linq;

    /// <summary>
    /// Provê mecanismo de persistência para as categorias de produtos utilizados em e-Commerce.
    /// </summary>
    public class CategoriaECommerceRepository : RepositoryBase<GalraRo.Domain.Orcamento.Entities.Produto.CategoriaECommerce>, ICategoriaECommerceRepository
    {
        /// <summary>
        /// Retorna uma categoria do serviço a partir do ID da plataforma.
        /// </summary>
        /// <param name="codigo">Código da categoria.</param>
        /// <param name="oIdPlataforma">Código da plataforma.</param>
        /// <returns>Categoria utilizada em e-commerce do serviço ou nulo.</returns>
        public Domain.Orcamento.Entities.Produto.CategoriaECommerce ObterPorCodigoPorPlataforma(int codigo, int oIdPlataforma)
        {
            // The alias stays null. QueryOver only reads it inside the lambdas to name the entity,
            // so it is never dereferenced.
            GalraRo.Domain.Orcamento.Entities.Produto.CategoriaECommerce categoriaAlias = null;

            // Take(1) limits the result to one row, so SingleOrDefault cannot fail on a duplicate
            // code and platform. It returns null when nothing matches. With duplicates and no
            // ordering, which row comes back is not fixed.
            return this.Session.QueryOver(() => categoriaAlias)
                    .Where(() => categoriaAlias.Codigo == codigo)
                    .Where(() => categoriaAlias.OidPlataforma == oIdPlataforma)
                    .Take(1)
                    .SingleOrDefault();
        }
    }
}
