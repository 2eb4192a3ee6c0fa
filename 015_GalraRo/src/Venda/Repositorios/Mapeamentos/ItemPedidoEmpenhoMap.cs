/*
 * Maps ItemPedidoEmpenho to ITEMCLIEMPENHO, whose identity is the pair of its order and order
 * item. Both key parts are references, and numped and item are mapped a second time as read-only
 * lazy references with no cascade.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda;
using System.Linq;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    public class ItemPedidoEmpenhoMap : ClassMap<ItemPedidoEmpenho>
    {
        public ItemPedidoEmpenhoMap()
        {
            Table("ITEMCLIEMPENHO");
            LazyLoad();
            DynamicUpdate();

            // KeyReference makes each key part the referenced entity, so equality of this entity
            // rests on the ids of both.
            CompositeId()
                .KeyReference(x => x.Pedido, "numped")
                .KeyReference(x => x.ItemPedido, "item");
            Map(x => x.TextoTecnico).Column("textotecnico");
            Map(x => x.Ordem).Column("ordem");
            Map(x => x.UnidadeNotaFiscal).Column("unidadenf");
            Map(x => x.QuantidadeNotaFiscal).Column("quantnf");
            Map(x => x.PrecoUnidadeNotaFiscal).Column("precounitnf");
            Map(x => x.CotacaoPerdida).Column("cotacaoperdida");

            // ReadOnly and Cascade.None mean saving this entity never writes numped or inserts,
            // updates or deletes the Pedido.
            References(m => m.Pedido, "numped")
              .LazyLoad()
              .ReadOnly()
              .Fetch.Select()
              .Cascade.None();

            References(m => m.ItemPedido, "item")
              .LazyLoad()
              .ReadOnly()
              .Fetch.Select()
              .Cascade.None();
        }
    }
}
