/*
 * Maps each link between a purchase order and a sales order item, stored in
 * RELACIONAPEDIDOCOMPRAORCAMENTO and keyed by ITEM; all three references load lazily with separate
 * SELECTs.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Compra;
using GalraRo.Entidades.Venda;
using System.Linq;

namespace GalraRo.Compra.Repositorios.Mapeamentos
{
    public class PedidoCompraRelacionadoPedidoVendaMap : ClassMap<PedidoCompraRelacionadoPedidoVenda>
    {
        public PedidoCompraRelacionadoPedidoVendaMap()
        {
            Table("RELACIONAPEDIDOCOMPRAORCAMENTO");

            DynamicUpdate();
            
            Id(m => m.Codigo).Column("ITEM");

            References(m => m.Pedido)
                .Column("NUMPEDCOMPRA")
                .Fetch.Select()
                .LazyLoad();

            // ItemPedido and NotaFiscalEntrada are ReadOnly, so saving a link through this map
            // writes NUMPEDCOMPRA but not ITEMVENDA or NUMORDNOTA. An unknown NUMORDNOTA gives a
            // null NotaFiscalEntrada.
            References(m => m.ItemPedido)
                .Column("ITEMVENDA")
                .LazyLoad()
                .ReadOnly()
                .Fetch.Select();

            References(m => m.NotaFiscalEntrada)
                .Column("NUMORDNOTA")
                .LazyLoad()
                .ReadOnly()
                .NotFound.Ignore()
                .Fetch.Select();
        }
    }
}
