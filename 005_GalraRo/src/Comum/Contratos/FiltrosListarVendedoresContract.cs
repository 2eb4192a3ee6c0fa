/*
 * Search filter adding Codigo and Nome text criteria to PesquisaPadraoContract.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class FiltrosListarVendedoresContract : PesquisaPadraoContract
    {
        public string Codigo { get; set; }
        public string Nome { get; set; }
    }
}
