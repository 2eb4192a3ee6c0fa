/*
 * Domain error raised with a fixed message when a financial entry has already been reconciled.
 */
namespace GalraRo.Venda.Excecoes.Orcamento
{
    using Core.Exceptions;

    public class ExistemLancamentosFinanceirosConsolidadosException : DomainLayerException
    {
        #region Constructor
        public ExistemLancamentosFinanceirosConsolidadosException()
            : base("Fato Financeiro já conciliado.")
        {
        }
        #endregion
    }
}
