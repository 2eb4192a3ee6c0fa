namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    /// <summary>
    /// An order item to put in a new load: its id, product, branch and quantity.
    /// </summary>
    public class FiltroItensGerarCargaIntegracaoContract
    {
        public int ItemPedido { get; set; }
        public string CodigoProduto { get; set; }
        public string CodigoFilial { get; set; }
        public double Quantidade { get; set; }
    }
}
