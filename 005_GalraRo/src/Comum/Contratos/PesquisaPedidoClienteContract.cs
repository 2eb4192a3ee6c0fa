/*
 * Search filter adding CodigoProduto and CodigoFilial text criteria to PesquisaPadraoContract.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class PesquisaPedidoClienteContract : PesquisaPadraoContract
    {
        public string CodigoProduto { get; set; }
        public string CodigoFilial { get; set; }
    }
}
