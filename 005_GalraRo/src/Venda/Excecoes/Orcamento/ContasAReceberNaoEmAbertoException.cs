/*
 * Domain error raised with a fixed message when a receivable is no longer open.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ContasAReceberNaoEmAbertoException : DomainLayerException
    {
        #region Constructor
        public ContasAReceberNaoEmAbertoException()
            : base("Existe conta a receber que não está em aberto.")
        {
        }
        #endregion
    }
}
