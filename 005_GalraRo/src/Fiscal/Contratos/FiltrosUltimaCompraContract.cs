/*
 * Filters the last-purchase search by several product codes, one client and one branch.
 */
using GalraRo.Comum.Contratos;

namespace GalraRo.Fiscal.Contratos
{
    public class FiltrosUltimaCompraContract : PesquisaPadraoContract
    {
        public string[] CodigosProdutos { get; set; }
        public int CodigoCliente { get; set; }
        public string CodigoFilial { get; set; }
    }
}
