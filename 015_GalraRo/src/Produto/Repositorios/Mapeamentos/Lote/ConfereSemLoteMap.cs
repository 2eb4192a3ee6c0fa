/*
 * Maps conference records to CONFERESEMLOTE, keyed by branch, order, product, order item and item
 * volume. The key holds order, product and item as entity references, and the references below map
 * the same columns again as read-only navigation. Updates send only the columns that changed.
 */
using FluentNHibernate.Mapping;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Produto.Lote;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Lote
{
    public class ConfereSemLoteMap : ClassMap<ConfereSemLote>
    {
        public ConfereSemLoteMap()
        {
            #region Tabela Primária
            
            Table("CONFERESEMLOTE");

            #endregion

            #region Configuração

            LazyLoad();
            DynamicUpdate();

            CompositeId()
                .KeyProperty(x => x.FilialCodigo, "Filial")
                .KeyReference(x => x.Pedido, new []{ "NumPed" })
                .KeyReference(x => x.Produto, new []{ "CodPro" })
                .KeyReference(x => x.ItemPedido, new []{ "RItem"})
                .KeyProperty(x => x.ItemVolume, "RITEMVOLUME");

            #endregion

            #region Colunas

            Map(x => x.QtdConferido)
                .Column("QtdConferido");

            Map(x => x.QtdDanificado)
                .Column("QTDDANIFICADO");

            Map(x => x.Situacao)
                .Column("SITUACAO");

            // CARGA is written through this value. CargaTransporte below reads the same column but
            // never writes it.
            Map(x => x.Carga)
                .Column("CARGA");

            #endregion

            #region References

            // Filial matches on its Codigo instead of its id, and no foreign key constraint is
            // declared for it. None of these references cascade saves or deletes.
            References(m => m.Filial, "FILIAL").PropertyRef("Codigo").ForeignKey("none").LazyLoad().ReadOnly().Fetch.Select().Cascade.None();

            References(m => m.Pedido, "NumPed").LazyLoad().ReadOnly().Fetch.Select().Cascade.None();

            References(m => m.Produto, "CodPro").LazyLoad().ReadOnly().Fetch.Select().Cascade.None();

            References(m => m.ItemPedido, "RItem").LazyLoad().ReadOnly().Fetch.Select().Cascade.None();

            References(m => m.CargaTransporte, "CARGA").LazyLoad().ReadOnly().Fetch.Select().Cascade.None();

            #endregion
        }
    }
}
