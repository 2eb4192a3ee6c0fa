/*
 * Search filter for the lots of one quote item, given the quote identifier and the item's object
 * code.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Produto
{
    public class FiltrosListarLotesProdutoContract : PesquisaPadraoContract
    {
        public string IdentificadorOrcamento { get; set; }
        public int CodigoObjetoItemOrcamento { get; set; }
    }
}
