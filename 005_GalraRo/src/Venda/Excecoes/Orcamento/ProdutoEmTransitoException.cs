/*
 * Domain error naming an item that is waiting for a transfer process.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using GalraRo.Core.Exceptions;

    public class ProdutoEmTransitoException : DomainLayerException
    {
        #region Constructors

        public ProdutoEmTransitoException(string descricaoProduto)
            : base("Item " + descricaoProduto + " aguardando processo de transferência")
        {
        }

        #endregion
    }
}
