/*
 * Domain error naming a product and the load it belongs to.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ItemPedidoComCargaMontadaException : DomainLayerException
    {
        #region Constructors

        /// <summary>
        /// Concatenates the message text. Example: ("Tinta", 12) gives "Produto Tinta faz parte da
        /// carga 12".
        /// </summary>
        public ItemPedidoComCargaMontadaException(string descricaoProduto, int carga)
            : base("Produto " + descricaoProduto + " faz parte da carga " + carga)
        {
        }

        #endregion
    }
}
