/*
 * Maps PedidoECommerce onto PEDIDO_ECOMMERCE, keyed by the ERP order number. Each row links that
 * ERP order to the platform origin and the integrator's order number. It also tracks the import,
 * update, closing, automatic invoicing, receipt and delivery dates, and marketplace fees. Most
 * columns are nullable, and the two JSON payloads are stored as CLOBs. DynamicUpdate limits each
 * UPDATE to the columns that changed, so the large JSON columns are rewritten only when they
 * change.
 */
namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    using FluentNHibernate.Mapping;

    using GalraRo.Entidades.Venda.Orcamento;

    public class PedidoECommerceMap : ClassMap<PedidoECommerce>
    {
        public PedidoECommerceMap()
        {
            Table("PEDIDO_ECOMMERCE");

            DynamicUpdate();

            // With GeneratedBy.Assigned the ERP order number must be set before saving, because
            // NHibernate does not generate it.
            Id(m => m.NumeroPedidoErp).Column("NUMPED").GeneratedBy.Assigned();
            Map(m => m.OidPlataforma).Column("OIDORIGEMNUMPEDECOMMERCE");
            Map(m => m.NumeroPedidoIntegrador).Column("NUMPEDECOMMERCE");

            Map(m => m.DataPedido).Column("DTPEDIDO");
            Map(m => m.StatusECommerce).Column("STATUSECOMMERCE").Nullable();
            Map(m => m.DataImportacao).Column("DTIMPORTACAO").Nullable();
            Map(m => m.DataAtualizacao).Column("DTATUALIZACAO").Nullable();
            Map(m => m.DataEncerramento).Column("DTENCERRAMENTO").Nullable();
            Map(m => m.NumeroPedidoSequencial).Column("NUMPEDSEQUENCIAL").Nullable();
            // Raw creation payload, stored as unlimited text so large JSON is not truncated.
            Map(m => m.JsonCriacao).Column("JSONCRIACAO").CustomType("StringClob");
            Map(m => m.MarketPlace).Column("MARKETPLACE").Nullable();
            Map(m => m.SituacaoFaturamentoAutomatico).Column("SITFATURAMENTOAUT").Nullable();
            Map(m => m.DataFaturamentoAutomatico).Column("DTFATURAMENTOAUT").Nullable();
            Map(m => m.SituacaoRecebimentoAutomatico).Column("SITRECEBIMENTOAUT").Nullable();
            Map(m => m.DataRecebimentoAutomatico).Column("DTRECEBIMENTOAUT").Nullable();
            Map(m => m.DataConfirmacaoEntrega).Column("DTCONFIRMACAOENTREGA").Nullable();
            Map(m => m.DataEntrega).Column("DTENTREGA").Nullable();
            Map(m => m.IdMercadoECommerce).Column("IDMERCADOECOMMERCE").Nullable();
            // The platform-side JSON is also stored as StringClob, like JsonCriacao, so long
            // payloads are not cut.
            Map(m => m.JsonPlataformaIntegracao).Column("JSONPLATAFORMA").CustomType("StringClob");

            // The fee columns use mixed-case names, unlike the upper-case columns above.
            Map(m => m.TaxaMercadoPago).Column("TaxaMercadoPago").Nullable();
            Map(m => m.TaxaMercadoLivre).Column("TaxaMercadoLivre").Nullable();
            Map(m => m.TarifaVenda).Column("TarifaVenda").Nullable();
        }
    }
}
