/*
 * Maps transport document items to ItemConhecimentoTransporte, linking each item by raw columns to
 * a document and list number, and by lazy references to an order and a billed item.
 */
using FluentNHibernate.Data;
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Transporte;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Faturamento;

namespace GalraRo.Transporte.Repositorios.NH.Mapeamentos
{
    public class ItemConhecimentoTransporteMap : ClassMap<ItemConhecimentoTransporte>
    {
        public ItemConhecimentoTransporteMap()
        {
            Table("ItemConhecimentoTransporte");
            DynamicUpdate();

            Id(m => m.Codigo, "ID")
                .GeneratedBy.Identity();

            Map(m => m.NumeroConhecimento, "NUMEROCONHECIMENTO");
            Map(m => m.NumeroLista, "NUMEROLISTA");
            Map(m => m.ValorFrete, "VALORFRETE");

            References(m => m.Pedido, "NUMPED").LazyLoad().Fetch.Select();
            // Joins RITEM to the billed item's ItemPedido property rather than its key;
            // ForeignKey("none") stops schema export from creating a constraint, and ReadOnly
            // leaves RITEM unwritten.
            References(m => m.ItemFaturado, "RITEM").PropertyRef("ItemPedido").ForeignKey("none").LazyLoad().ReadOnly().Fetch.Select();
        }
    }
}
