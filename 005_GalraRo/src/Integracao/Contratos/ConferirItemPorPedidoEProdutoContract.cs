namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// A quantity separated of a product (by code or reference) of an order within a load.
    /// </summary>
    public class ConferirItemPorPedidoEProdutoContract
    {
        public int NumeroPedido { get; set; }
        public int NumeroCarga { get; set; }
        public string CodigoProduto { get; set; }
        public string ReferenciaProduto { get; set; }
        public double QuantidadeSeparadaProduto { get; set; }
        public string LoteProduto { get; set; }
        public bool? DesdobrarQuantidadeRestante { get; set; }
    }
}
