namespace GalraRo.Produto.Repositorios
{
    using GalraRo.Infrastructure.Data.NH;
    using GalraRo.Repositorios.Produto;
    using GalraRo.Domain.Orcamento.Entities.Produto;
    using GalraRo.Spring.Data.NHibernate;
    using System.Linq;

    /// <summary>
    /// Provê mecanismo de persistência para os departamentos de produtos utilizados em e-Commerce.
    /// </summary>
    public class DepartamentoECommerceRepository : RepositoryBase<GalraRo.Domain.Orcamento.Entities.Produto.DepartamentoECommerce>, IDepartamentoECommerceRepository
    {
        /// <summary>
        /// Retorna um departamento através do ID da plataforma.
        /// </summary>
        /// <param name="codigo">Código do departamento.</param>
        /// <param name="oIdPlataforma">Código da plataforma.</param>
        /// <returns>Departamento utilizado em e-Commerce do serviço ou nulo.</returns>
        public Domain.Orcamento.Entities.Produto.DepartamentoECommerce ObterPorCodigoPorPlataforma(int codigo, int oIdPlataforma)
        {
            // The alias stays null. QueryOver only reads it inside the lambdas to name the entity,
            // so it is never dereferenced.
            GalraRo.Domain.Orcamento.Entities.Produto.DepartamentoECommerce departamentoAlias = null;

            // Take(1) limits the result to one row, so SingleOrDefault cannot fail on a duplicate
            // code and platform. It returns null when nothing matches. With duplicates and no
            // ordering, which row comes back is not fixed.
            return this.Session.QueryOver(() => departamentoAlias)
                    .Where(() => departamentoAlias.Codigo == codigo)
                    .Where(() => departamentoAlias.OidPlataforma == oIdPlataforma)
                    .Take(1)
                    .SingleOrDefault();
        }
    }
}
