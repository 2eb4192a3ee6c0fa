/*
 * Domain error naming the product and purchase order number that block its cancellation.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ProdutoComEncomendaRelacionadaException : DomainLayerException
    {
        #region Constructor
        /// <summary>
        /// Example: ("Tinta", 45) produces "O produto Tinta não pode ser cancelado, pois está
        /// vinculado ao pedido de compra 45. ...".
        /// </summary>
        public ProdutoComEncomendaRelacionadaException(string produto, int numeroPedidoCompra)
            : base("O produto " + produto + " não pode ser cancelado, pois está vinculado ao pedido de compra " + numeroPedidoCompra + ". Solicite ao setor de compras a retirada do vínculo.")
        {
        }
        #endregion
    }
}
