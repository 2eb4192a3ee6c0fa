/*
 * Finds the promotion entry for a product's internal batch, with an overload that also fixes the
 * promotion code. The two-argument form searches across all promotions, so it relies on there
 * being at most one promotion per product and batch, because SingleOrDefault throws when several
 * rows match. The three-argument form narrows the search to a single promotion.
 */
using System.Linq;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Produto.Repositorios.Lote
{
    public class LotePromocaoRepository : RepositoryBase<LotePromocao>, ILotePromocaoRepository
    {
        public LotePromocao Obter(string codigoProduto, string loteInterno)
        {
            LotePromocao lotePromocaoAlias = null;

            return Session.QueryOver(() => lotePromocaoAlias)
                .Where(() => lotePromocaoAlias.Produto.Codigo == codigoProduto)
                .Where(() => lotePromocaoAlias.LoteInterno == loteInterno)
                .SingleOrDefault();
        }

        public LotePromocao Obter(int codigoPromocao, string codigoProduto, string loteInterno)
        {
            LotePromocao lotePromocaoAlias = null;

            return Session.QueryOver(() => lotePromocaoAlias)
                .Where(() => lotePromocaoAlias.CodigoPromocao == codigoPromocao)
                .Where(() => lotePromocaoAlias.Produto.Codigo == codigoProduto)
                .Where(() => lotePromocaoAlias.LoteInterno == loteInterno)
                .SingleOrDefault();
        }
    }
}
