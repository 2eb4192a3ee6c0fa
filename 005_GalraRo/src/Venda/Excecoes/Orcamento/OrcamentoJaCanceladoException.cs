/*
 * Domain error raised with a fixed message when the order is already cancelled.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class OrcamentoJaCanceladoException : DomainLayerException
    {
        #region Constructor
        public OrcamentoJaCanceladoException()
            : base("Orçamento já cancelado.")
        {
        }
        #endregion
    }
}
