/*
 * Links a cancelled order item to its order, its cancellation record and the original item. It
 * also holds product and branch codes, price, quantity, a credit note id and note, with all
 * members virtual and tied to IItemCanceladoRepository through its base class.
 */
using GalraRo.Entidades.Produto;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class ItemCancelado : DomainBaseRepository<ItemCancelado, IItemCanceladoRepository>
    {
        public virtual int Codigo { get; set; }
        public virtual string CodigoProduto { get; set; }
        public virtual string CodigoFilial { get; set; }
        public virtual ItemPedido ItemPedido { get; set; }
        public virtual string Observacao { get; set; }
        public virtual Pedido Pedido { get; set; }
        public virtual PedidoCancelado PedidoCancelado { get; set; }
        public virtual double Preco { get; set; }
        public virtual double Quantidade { get; set; }
        public virtual  int OidNotaCredito { get; set; }
        public virtual int ItemPedidoCancelado { get; set; }
    }
}
