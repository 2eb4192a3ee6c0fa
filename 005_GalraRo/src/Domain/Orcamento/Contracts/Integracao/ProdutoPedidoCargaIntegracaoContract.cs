/*
 * Product line of an order in a load, with decimal volume, quantity, price and weight.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class ProdutoPedidoCargaIntegracaoContract
    {
        public int IdItem { get; set; }
        public string CodigoProduto { get; set; }
        public string DescricaoProduto { get; set; }
        public string Unidade { get; set; }
        public decimal Volume { get; set; }
        public decimal Quantidade { get; set; }
        public decimal PrecoUnitario { get; set; }
        public decimal PesoBruto { get; set; }
        public string Ncm { get; set; }

        /// <summary>
        /// Computed on each read as Quantidade times PrecoUnitario, so 3 at 12.50 gives 37.50.
        /// </summary>
        public decimal SubTotal { get { return Quantidade * PrecoUnitario; } }
    }
}
