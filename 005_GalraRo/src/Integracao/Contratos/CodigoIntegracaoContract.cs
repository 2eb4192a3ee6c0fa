using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// An integration code (Transform of Aditivo): the item it belongs to and the partner's code, stored as text.
    /// </summary>
    public class CodigoIntegracaoContract : ContractBase
    {
        public int Codigo { get; set; }
        public int OidItem { get; set; }
        public string ValorTexto { get; set; }
    }
}
