/*
 * Domain error raised with a fixed message when the cancellation reason field is empty.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class MotivoCancelamentoObrigatorioException : DomainLayerException
    {
        #region Constructor
        public MotivoCancelamentoObrigatorioException()
            : base("O campo Motivo é obrigatório")
        {
        }
        #endregion
    }
}
