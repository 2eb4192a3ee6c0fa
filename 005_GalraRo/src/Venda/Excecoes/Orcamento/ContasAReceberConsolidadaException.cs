/*
 * Domain error raised with a fixed message when a receivable is already consolidated.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ContasAReceberConsolidadaException : DomainLayerException
    {
        #region Constructor
        public ContasAReceberConsolidadaException()
            : base("Existe conta a receber consolidada")
        {
        }
        #endregion
    }
}
