/*
 * Domain error raised with a fixed message when a receivable has been partly paid.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ExisteContaAReceberPagaParcialmenteException : DomainLayerException
    {
        #region Constructor
        public ExisteContaAReceberPagaParcialmenteException()
            : base("Existe conta a receber paga parcialmente.")
        {
        }
        #endregion
    }
}
