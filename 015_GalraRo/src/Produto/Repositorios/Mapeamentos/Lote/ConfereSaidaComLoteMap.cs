/*
 * Maps CONFERESAIDACOMLOTE rows to ConfereSaidaComLote, keyed by order item plus internal lot
 * code, with lazy read-only links to the order item and the transport load.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Produto.Lote;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Lote
{
    public class ConfereSaidaComLoteMap : ClassMap<ConfereSaidaComLote>
    {
        public ConfereSaidaComLoteMap()
        {
            Table("CONFERESAIDACOMLOTE");
            LazyLoad();
            DynamicUpdate();

            CompositeId()
                .KeyReference(x => x.ItemPedido, "RITEM")
                .KeyProperty(x => x.LoteProdutoCodigo, "LOTEINTERNO");

            Map(x => x.QtdConferido).Column("QTDCONFERIDO");
            Map(x => x.Situacao).Column("SITUACAO");
            Map(x => x.Carga).Column("CARGA");

            // Both references are read-only because RITEM is already written by the composite key
            // and CARGA by the Carga property.
            References(m => m.ItemPedido, "RITEM").LazyLoad().ReadOnly().Fetch.Select().Cascade.None();
            References(m => m.CargaTransporte, "CARGA").LazyLoad().ReadOnly().Fetch.Select().Cascade.None();
        }
    }
}
