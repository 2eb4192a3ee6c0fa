/*
 * Maps VendaFrete to VENDAFRETE, where each row is a freight band keyed by five columns and
 * carrying a freight value, a percentage and markup bounds.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    public class VendaFreteMap : ClassMap<VendaFrete>
    {
        public VendaFreteMap()
        {
            Table("VENDAFRETE");
            LazyLoad();
            DynamicUpdate();


            // Rows differing in any of filial, area, transport type or either sale-value bound are
            // distinct bands.
            CompositeId()
                .KeyProperty(m => m.Filial, "FILIAL")
                .KeyProperty(m => m.AreaVenda, "AREAVEN")
                .KeyProperty(m => m.TipoTransportadora, "TIPOTRANSPORTADORA")
                .KeyProperty(m => m.ValorVendaInicial, "VALORVENINICIAL")
                .KeyProperty(m => m.ValorVendaFinal, "VALORVENFINAL");

            // The non-key columns describe the band's freight value, its markup range and its
            // freight percentage.
            Map(m => m.Frete).Column("FRETE");
            Map(m => m.MarkupFinal).Column("MARKUPFINAL");
            Map(m => m.MarkupInicial).Column("MARKUPINICIAL");
            Map(m => m.PercentualFrete).Column("PERCFRETE");

        }
    }
}
