/*
 * Totals the Valor of every cash entry whose order has the given number.
 */
using System.Linq;
using GalraRo.Entidades.Financeiro;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace GalraRo.Financeiro.Repositorios
{
    public class LancamentoCaixaRepository : RepositoryBase<LancamentoCaixa>, ILancamentoCaixaRepository
    {
        #region ILancamentoCaixaRepository Members

        public double ObterTotalLancamentosAVista(int numeroPedido)
        {
            LancamentoCaixa lancCaixaAlias = null;

            // The sum is projected in the database, so no LancamentoCaixa entities are loaded.
            // Filtering on Pedido.Numero needs the Pedido association to be mapped.
            var query = Session.QueryOver(() => lancCaixaAlias)
                .Where(() => lancCaixaAlias.Pedido.Numero == numeroPedido)
                .Select(Projections.Sum(() => lancCaixaAlias.Valor));
            // The single scalar returned by the projection is read back as a double.
            var total = query.SingleOrDefault<double>();

            return total;
        }
        #endregion
    }
}
