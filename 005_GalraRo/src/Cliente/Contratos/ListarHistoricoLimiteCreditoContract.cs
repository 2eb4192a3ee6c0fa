/*
 * Standard search contract narrowed to one client's credit-limit history.
 */
namespace GalraRo.Cliente.Contratos
{
    using Comum.Contratos;

    public class ListarHistoricoLimiteCreditoContract : PesquisaPadraoContract
    {
        #region Properties

        public int CodigoCliente { get; set; }

        #endregion Properties
    }
}
