/*
 * A client's credit limit and its type, with the overall limit as a double and the monthly limit
 * as a decimal.
 */
namespace GalraRo.Cliente.Contratos
{
    public class LimiteCreditoContract : Core.ContractBase
    {
        #region Properties

        public double Limite { get; set; }
        public decimal LimiteMensal { get; set; }
        public string TipoCredito { get; set; }

        #endregion Properties
    }
}
