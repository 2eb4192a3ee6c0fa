/*
 * Domain error raised with a fixed message when a receivable is linked to a bordereau.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ContasAReceberBorderoException : DomainLayerException
    {
        #region Constructor
        public ContasAReceberBorderoException()
            : base("Existe conta a receber relacionada a borderô.")
        {
        }
        #endregion
    }
}
