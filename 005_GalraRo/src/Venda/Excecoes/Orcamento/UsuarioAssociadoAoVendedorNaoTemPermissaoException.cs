/*
 * Domain error for a user tied to a salesperson who lacks permission, with a default or custom
 * message.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class UsuarioAssociadoAoVendedorNaoTemPermissaoException : DomainLayerException
    {
        #region Constructor
        public UsuarioAssociadoAoVendedorNaoTemPermissaoException()
            : base("Usuário associado ao vendedor não possui permissão para essa funcionalidade")
        {
        }
        /// <summary>
        /// Falls back to the default text only when the argument equals string.Empty; null,
        /// whitespace or any other text is passed on unchanged.
        /// </summary>
        public UsuarioAssociadoAoVendedorNaoTemPermissaoException(string mensagemDeExcecao)
            : base(mensagemDeExcecao == string.Empty
                ? "Usuário associado ao vendedor não possui permissão para essa funcionalidade"
                : mensagemDeExcecao)
        {
        }
        #endregion
    }
}
