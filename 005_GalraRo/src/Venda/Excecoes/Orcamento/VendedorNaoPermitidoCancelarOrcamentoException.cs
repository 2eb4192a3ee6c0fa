/*
 * Domain error: only a manager can cancel orders; the message contains an HTML <br> tag.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class VendedorNaoPermitidoCancelarOrcamentoException : DomainLayerException
    {
        #region Constructor
        public VendedorNaoPermitidoCancelarOrcamentoException()
            : base("Operação não permitida!<br>Somente gerente pode cancelar orçamentos")
        {
        }
        #endregion
    }
}
