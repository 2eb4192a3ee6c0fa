namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// A quantity checked by the integration of a product (by code or reference, in a unit) of an entry
    /// invoice (by its order number), with its lot.
    /// </summary>
    public class ConferenciaEntradaPorNotaEProdutoContract
    {
        public int OidTipoIntegracao { get; set; }
        public int NumeroOrdem { get; set; }
        public string CodigoProduto { get; set; }
        public string ReferenciaProduto { get; set; }
        public string Unidade { get; set; }
        public decimal QuantidadeConferida { get; set; }
        public string LoteInterno { get; set; }
    }
}
