/*
 * Lists EmbalagemProduto entities whose CodigoProduto equals the given code, using QueryOver on
 * the base session, and returns an empty list when none match.
 */
using GalraRo.Domain.Orcamento.Entities.Produto;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto;
using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Produto
{
    public class EmbalagemProdutoRepository : RepositoryBase<EmbalagemProduto>, IEmbalagemProdutoRepository
    {
        /// <summary>
        /// The equality is evaluated in the database, so the match follows the database's
        /// comparison rules rather than C# string equality.
        /// </summary>
        public IList<EmbalagemProduto> ObterEmbalagensProduto(string codigoProduto)
        {
            EmbalagemProduto embalagemProduto = null;

            var embalagens = Session.QueryOver(() => embalagemProduto)
                                .Where(() => embalagemProduto.CodigoProduto == codigoProduto)
                                .List();

            return embalagens;
        }
    }
}
