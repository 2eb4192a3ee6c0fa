/*
 * Standard search contract narrowed to one client's latest purchases.
 */
namespace GalraRo.Cliente.Contratos
{
    using Comum.Contratos;

    public class ListarUltimasComprasContract : PesquisaPadraoContract
    {
        #region Properties

        public int CodigoCliente { get; set; }

        #endregion Properties
    }
}
