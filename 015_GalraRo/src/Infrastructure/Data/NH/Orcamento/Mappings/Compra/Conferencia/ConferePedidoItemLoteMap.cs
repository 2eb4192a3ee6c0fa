/*
 * Maps the lot recorded when an order item is checked. It is keyed by list number, product, order
 * and invoice order number, and each key combination holds one lot code and its checked quantity.
 */
using FluentNHibernate.Mapping;
using Modelo = GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Compra.Conferencia
{
    public class ConferePedidoItemLoteMap : ClassMap<Modelo.ConferePedidoItemLote>
    {
        public ConferePedidoItemLoteMap()
        {
            Table("CONFEREPEDIDOITEMLOTE");
            LazyLoad();

            CompositeId()
                .KeyProperty(x => x.NumeroLista, "NUMEROLISTA")
                .KeyProperty(x => x.CodigoProduto, "CODPRO")
                .KeyProperty(x => x.NumeroPedido, "NUMPED")
                .KeyProperty(x => x.NumeroOrdemNota, "NUMORD");

            Map(x => x.Lote)
                .Column("LOTE")
                .Not.Nullable()
                .Length(20);

            // Precision 13 with scale 3 allows ten integer digits and three decimals, for example
            // 1234567890.123.
            Map(x => x.QuantidadeConferida)
                .Column("QUANTCONFERIDA")
                .Precision(13)
                .Scale(3);
        }
    }
}
