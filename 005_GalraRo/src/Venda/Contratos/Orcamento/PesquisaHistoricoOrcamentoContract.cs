/*
 * Search criteria for an order history lookup, adding branch code, order number and seller
 * password to the inherited fields.
 */
using GalraRo.Comum.Contratos;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class PesquisaHistoricoOrcamentoContract : PesquisaPadraoContract
    {
        public string CodigoFilial { get; set; }
        public int NumeroPedido { get; set; }
        public string SenhaVendedor { get; set; }
    }
}
