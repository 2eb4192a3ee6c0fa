/*
 * Domain error: the TPO parameter for generating a credit note on order cancellation must be
 * configured before cancelling.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using GalraRo.Core.Exceptions;

    public class ParametroTPOParaGeracaoDeNotaDeCreditoException : DomainLayerException
    {
        #region Constructor

        public ParametroTPOParaGeracaoDeNotaDeCreditoException()
            : base("O parâmetro 'TPO para geração de nota de crédito no cancelamento do pedido' deve estar configurado para efetuar o cancelamento do pedido. Favor configurar o parâmetro.")
        {
        }

        #endregion
    }
}
