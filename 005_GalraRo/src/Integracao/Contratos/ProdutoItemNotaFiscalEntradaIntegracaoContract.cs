using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// The product of an entry invoice item sent to an integration (Transform of its Produto).
    /// </summary>
    public class ProdutoItemNotaFiscalEntradaIntegracaoContract : ContractBase
    {
        public string Codigo { get; set; }
    }
}
