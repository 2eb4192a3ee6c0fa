/*
 * Records one link between a PedidoCompra, an ItemPedido and a NotaFiscalEntrada under the integer
 * Codigo. It has no behaviour of its own, and any of the three references may be left null.
 */
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Venda;
using GalraRo.Spring.Data;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia;

namespace GalraRo.Entidades.Compra
{
    public class PedidoCompraRelacionadoPedidoVenda : DomainBaseRepository<PedidoCompraRelacionadoPedidoVenda, IPedidoCompraRelacionadoPedidoVendaRepository>
    {
        public virtual int Codigo { get; set; }
        public virtual PedidoCompra Pedido { get; set; }
        public virtual ItemPedido ItemPedido { get; set; }
        public virtual NotaFiscalEntrada NotaFiscalEntrada { get; set; }

    }
}
