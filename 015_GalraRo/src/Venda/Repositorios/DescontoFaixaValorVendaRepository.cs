/*
 * Finds the discount range of sale values set for a branch code whose inclusive start and end
 * bracket a given amount. It runs a single NHibernate QueryOver on the repository session.
 */
using System.Linq;
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Venda.Repositorios
{
    public class DescontoFaixaValorVendaRepository : RepositoryBase<DescontoFaixaValorVenda>, IDescontoFaixaValorVendaRepository
    {
        public DescontoFaixaValorVenda ObterDescontosPorFaixaDeValor(string filial, double valor)
        {
            DescontoFaixaValorVenda vendaDescontoAlias = null;
            // Both bounds are inclusive, so with ranges 0–100 and 100–200 a value of 100 matches
            // both rows, and SingleOrDefault throws on more than one result. No match returns
            // null.
            return Session.QueryOver<DescontoFaixaValorVenda>(() => vendaDescontoAlias)
                .Where(() => vendaDescontoAlias.CodigoFilial == filial)
                .Where(() => valor >= vendaDescontoAlias.ValorVendaInicial)
                .Where(() => valor <= vendaDescontoAlias.ValorVendaFinal)
                .SingleOrDefault();
        }
    }
}
