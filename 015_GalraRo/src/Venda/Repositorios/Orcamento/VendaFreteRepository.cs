/*
 * Reads freight rows: one query checks whether any exist, the other picks the single row for a
 * branch, sales area, carrier type and sale value.
 */
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Venda.Repositorios.Orcamento
{
    using GalraRo.Entidades.Venda.Orcamento;

    public class VendaFreteRepository : RepositoryBase<VendaFrete>, IVendaFreteRepository
    {
        public bool ExisteVendaFrete()
        {
            VendaFrete vendaFreteAlias = null;
            return Session.QueryOver(() => vendaFreteAlias).RowCount() > 0;
        }

        public VendaFrete ObterVendaFrete(string filial, int areaVenda, string tipoTransportadora, double valor)
        {
            VendaFrete vendaFreteAlias = null;
            // Both bounds are inclusive, so a value of 200 falls in a 100–200 range.
            // SingleOrDefault yields null when no row matches.
            return Session.QueryOver(() => vendaFreteAlias)
                          .Where(() => vendaFreteAlias.Filial == filial && vendaFreteAlias.AreaVenda == areaVenda && vendaFreteAlias.TipoTransportadora == tipoTransportadora)
                          .Where(() => valor >= vendaFreteAlias.ValorVendaInicial)
                          .Where(() => valor <= vendaFreteAlias.ValorVendaFinal)
                          .SingleOrDefault();
        }

    }
}
