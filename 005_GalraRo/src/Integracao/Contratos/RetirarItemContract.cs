using GalraRo.Comum;

namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// An item to take out of a load: by order item (exit document reference) or by list number and product.
    /// </summary>
    public class RetirarItemContract
    {
        public int? NumeroReferenciaDocumentoSaida { get; set; }
        public int? NumeroLista { get; set; }
        public string CodigoProduto { get; set; }
        public string ChaveMovimentacaoProduto { get; set; }
        public string LoteProduto { get; set; }
        public SituacaoConferencia? SituacaoConferencia { get; set; }
    }
}
