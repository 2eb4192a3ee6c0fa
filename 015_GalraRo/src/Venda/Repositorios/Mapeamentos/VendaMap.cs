/*
 * Maps Venda to VENDASSCAD, keyed by NUMORD, whose value the application assigns. It links the
 * order through NUMPED, a read-only collection of receivables, and cash entries keyed by NUMORD
 * that are deleted together with the sale.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{

    public class VendaMap : ClassMap<Entidades.Venda.Venda>
    {
        public VendaMap()
        {
            #region " ::: Mapeamento ::: "

            // ---------
            // Propriedades
            // ---------
            Table("VENDASSCAD");

            DynamicUpdate();

            LazyLoad();

            // Assigned ids mean Codigo must be set before saving, since nothing generates it.
            Id(m => m.Codigo, "NUMORD")
                .GeneratedBy.Assigned();

            Map(m => m.OidDocumentoOrigem, "OIDDOCDEORIGEM");
            Map(m => m.Data, "DTVEN");
            Map(m => m.CodigoTransportadora, "CODTRAN");
            Map(m => m.DataEntrega, "dtentr");

            // ---------
            // Relacionamentos
            // ---------
            References(m => m.Pedido, "NUMPED").LazyLoad().Fetch.Select();

            // Receivables join RDOCDEORIGEM to OidDocumentoOrigem rather than NUMORD. The SQL
            // filter keeps only rows with OID and RDOCDEORIGEM above 7. Inverse with Cascade.None
            // means saving a Venda never writes them.
            HasMany(m => m.ContasReceber)
                .KeyColumn("RDOCDEORIGEM")
                .PropertyRef("OidDocumentoOrigem")
                .Where("OID > 7 AND RDOCDEORIGEM > 7")
                .LazyLoad()
                .ReadOnly()
                .Fetch.Select()
                .Cascade.None()
                .Inverse();

            // Deleting a Venda also deletes these cash entries. Because of Inverse, the NUMORD
            // link is written from the entries' side, not from this collection.
            HasMany(m => m.LancamentosCaixa)
                .KeyColumn("NUMORD")
                .LazyLoad()
                .Fetch.Select()
                .Cascade.Delete()
                .Inverse();

            #endregion
        }
    }
}
