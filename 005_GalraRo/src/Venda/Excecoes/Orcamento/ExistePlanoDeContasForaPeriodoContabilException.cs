/*
 * Domain error raised with a fixed message when a date falls outside the valid accounting period.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ExistePlanoDeContasForaPeriodoContabilException : DomainLayerException
    {
        #region Constructor
        public ExistePlanoDeContasForaPeriodoContabilException()
            : base("Data fora do período válido para contabilidade.")
        {
        }
        #endregion
    }
}
