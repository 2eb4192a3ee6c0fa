using GalraRo.Core.Exceptions;

namespace GalraRo.Vendedor.Excecoes
{
    /// <summary>
    /// Exceçao senha do vendedor expirada
    /// </summary>
    public class AlterarSenhaVendedorException : DomainLayerException
    {
        /// <summary>
        /// The message is fixed and tells the salesperson to change an expired password.
        /// </summary>
        public AlterarSenhaVendedorException()
            : base("Senha expirada, favor alterar")
        {
        }
    }
   
}
