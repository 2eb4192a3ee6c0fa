/*
 * Maps each checked item line. Its five-part key adds ITEM to the four columns that identify a
 * ConferePedidoLista, whose Itens collection loads these rows through those four columns.
 */
using FluentNHibernate.Mapping;
using Modelo = GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Compra.Conferencia
{
    public class ConferePedidoItemMap : ClassMap<Modelo.ConferePedidoItem>
    {
        public ConferePedidoItemMap()
        {
            Table("CONFEREPEDIDOITEM");

            LazyLoad();
            DynamicUpdate();

            CompositeId()
                .KeyProperty(x => x.NumeroLista, "NUMEROLISTA")
                .KeyProperty(x => x.NumeroPedido, "NUMPED")
                .KeyProperty(x => x.NumeroOrdemNota, "NUMORD")
                .KeyProperty(x => x.CodigoProduto, "CODPRO")
                .KeyProperty(x => x.CodigoItem, "ITEM");

            Map(x => x.QuantidadeConferida)
                .Column("QUANTCONFERIDA")
                .Precision(13)
                .Scale(3);

            // Stored as a plain required number in RITEMVOLUME, not as a mapped reference, so
            // loading it gives only the value.
            Map(x => x.OidItemVolume)
                .Column("RITEMVOLUME")
                .Not.Nullable()
                .Precision(10);
        }
    }
}
