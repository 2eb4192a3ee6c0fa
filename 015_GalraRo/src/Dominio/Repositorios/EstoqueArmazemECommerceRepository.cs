using NHibernate;
using System.Linq;
using System.Linq.Expressions;

using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Comum;
using GalraRo.Domain.Orcamento.Entities.Loja;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Loja;
using GalraRo.Domain.Orcamento.Repositorios.Loja;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.DataLayer;
using GalraRo.Entidades.Loja;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Loja;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Dominio.Repositorios
{
    public class EstoqueArmazemECommerceRepository : RepositoryBase<EstoqueArmazemECommerce>, IEstoqueArmazemECommerceRepository
    {
        /// <summary>
        /// Finds the stock row for one product in one warehouse. Returns null when there is none.
        /// Throws if more than one row matches.
        /// </summary>
        public EstoqueArmazemECommerce ObterPorCodigoProdutoArmazem(string codigoProduto, int idArmazem)
        {
            EstoqueArmazemECommerce estoqueArmazemECommerceAlias = null;

            return Session.QueryOver<EstoqueArmazemECommerce>(() => estoqueArmazemECommerceAlias)
                .Where(() => estoqueArmazemECommerceAlias.CodigoProduto == codigoProduto)
                .Where(() => estoqueArmazemECommerceAlias.OidArmazem == idArmazem)
                .SingleOrDefault();
        }
    }
}
