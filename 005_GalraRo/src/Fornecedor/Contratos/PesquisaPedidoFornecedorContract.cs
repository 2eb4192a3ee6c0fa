/*
 * PesquisaPedidoFornecedorContract adds order filters to PesquisaPadraoContract. NumeroPedido is a
 * plain int, so it is 0 when not sent.
 */
using GalraRo.Comum.Contratos;

namespace GalraRo.Fornecedor.Contratos
{
    public class PesquisaPedidoFornecedorContract : PesquisaPadraoContract
    {
        public string CodigoFilial { get; set; }

        public string CodigoProduto { get; set; }

        public string CodigoInterno { get; set; }

        public int NumeroPedido { get; set; }        
    }
}
