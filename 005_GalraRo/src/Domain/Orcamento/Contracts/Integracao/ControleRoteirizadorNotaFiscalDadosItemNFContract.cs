/*
 * Product code and item identifiers for one invoice item.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class ControleRoteirizadorNotaFiscalDadosItemNFContract
    {
        public string CodigoProduto { get; set; }
        public int IdItem { get; set; }
        public int ItemPedido { get; set; }
    }
}
