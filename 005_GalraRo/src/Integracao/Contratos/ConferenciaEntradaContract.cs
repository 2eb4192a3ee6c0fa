namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// A quantity checked by the integration of one item of an entry invoice (by its id), with its lot.
    /// </summary>
    public class ConferenciaEntradaContract
    {
        public int OidTipoIntegracao { get; set; }
        public int IdItemNota { get; set; }
        public string CodigoProduto { get; set; }
        public string ReferenciaProduto { get; set; }
        public double QuantidadeConferida { get; set; }
        public string LoteInterno { get; set; }
    }
}
