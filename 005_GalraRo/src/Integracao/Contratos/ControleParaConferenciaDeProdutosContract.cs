namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// An item (by its identifier) and the quantity still open, or to check, in a product conference.
    /// </summary>
    public class ControleParaConferenciaDeProdutosContract<T>
    {
        public string IdentificadorItem { get; set; }
        public T Item { get; set; }
        public decimal Quantidade { get; set; }
        public decimal QuantidadeLote { get; set; }
    }
}
