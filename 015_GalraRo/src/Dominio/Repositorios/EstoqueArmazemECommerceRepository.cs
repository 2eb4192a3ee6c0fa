/*
 * Adds one lookup of e-commerce warehouse stock on top of the generic operations inherited from
 * RepositoryBase. The lookup finds a row by its product code and warehouse OID.
 */
using NHibernate;
using System.Linq;
using System.Linq.Expressions;

using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Dominio.Repositorios
{
    public class EstoqueArmazemECommerceRepository : RepositoryBase<EstoqueArmazemECommerce>, IEstoqueArmazemECommerceRepository
    {
        public EstoqueArmazemECommerce ObterPorCodigoProdutoArmazem(string codigoProduto, int idArmazem)
        {
            EstoqueArmazemECommerce estoqueArmazemECommerceAlias = null;

            // Both conditions must hold. SingleOrDefault returns null when no row matches and
            // throws when more than one row matches the same product and warehouse.
            return Session.QueryOver<EstoqueArmazemECommerce>(() => estoqueArmazemECommerceAlias)
                .Where(() => estoqueArmazemECommerceAlias.CodigoProduto == codigoProduto)
                .Where(() => estoqueArmazemECommerceAlias.OidArmazem == idArmazem)
                .SingleOrDefault();
        }
    }
}
