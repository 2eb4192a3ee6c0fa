/*
 * Maps ItemCancelado to ITEMCANCELADO, combining scalar columns with lazy references to the order,
 * the order item and the cancelled order, each fetched by its own select when first accessed.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    public class ItemCanceladoMap : ClassMap<ItemCancelado>
    {
        public ItemCanceladoMap()
        {
            Table("ITEMCANCELADO");
            DynamicUpdate();

            // The identifier is assigned by the caller, never generated by NHibernate.
            Id(m => m.Codigo, "IDENTIFICADOR").GeneratedBy.Assigned();
            Map(m => m.Observacao, "OBSERVACAO");
            Map(m => m.Quantidade, "QUANTIDADE");
            Map(m => m.Preco, "PRECO");
            Map(m => m.CodigoProduto, "CODPRO");
            Map(m => m.OidNotaCredito, "ROIDNOTACREDITO");
            Map(m => m.CodigoFilial, "FILIAL");
            // RITEMCLI is also mapped by the ItemPedido reference below; only this scalar writes
            // the column.
            Map(m => m.ItemPedidoCancelado, "RITEMCLI");

            References(m => m.Pedido, "NUMPED").LazyLoad().Fetch.Select();
            // ReadOnly keeps this reference out of INSERT and UPDATE, so NHibernate doesn't see
            // RITEMCLI mapped as writable twice.
            References(m => m.ItemPedido, "RITEMCLI").LazyLoad().ReadOnly().Fetch.Select();
            References(m => m.PedidoCancelado, "RIDENTIFICADOR").LazyLoad().Fetch.Select();
        }
    }
}
