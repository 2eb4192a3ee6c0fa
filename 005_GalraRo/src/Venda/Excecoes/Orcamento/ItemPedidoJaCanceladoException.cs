/*
 * Domain error naming a product that has already been cancelled, built by string concatenation.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ItemPedidoJaCanceladoException : DomainLayerException
    {
        #region Constructors

        public ItemPedidoJaCanceladoException(string descricaoProduto)
            : base("Produto " + descricaoProduto + " já cancelado")
        {
        }

        #endregion
    }
}
