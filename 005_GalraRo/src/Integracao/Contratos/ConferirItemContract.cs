using GalraRo.Comum;

namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// A quantity separated of one order item (the exit document reference), checked by the integration.
    /// </summary>
    public class ConferirItemContract
    {
        public int? NumeroReferenciaDocumentoSaida { get; set; }
        public double? QuantidadeSeparadaProduto { get; set; }
        public string LoteProduto { get; set; }
        public bool? DesdobrarQuantidadeRestante { get; set; }
        public SituacaoConferencia? SituacaoConferencia { get; set; }
    }
}
