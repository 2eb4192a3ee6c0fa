/*
 * Domain error naming a product that has already been delivered, built by concatenation.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ItemPedidoJaFaturadoException : DomainLayerException
    {
        #region Constructors

        public ItemPedidoJaFaturadoException(string descricaoProduto)
            : base("Produto " + descricaoProduto + " já entregue")
        {
        }

        #endregion
    }
}
