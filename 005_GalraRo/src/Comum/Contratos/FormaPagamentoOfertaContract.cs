using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    /// <summary>
    /// A payment form (with its document type) accepted by an offer.
    /// </summary>
    public class FormaPagamentoOfertaContract : ContractBase
    {
        public int Codigo { get; set; }
        public int CodigoTipoDocumento { get; set; }
    }
}
