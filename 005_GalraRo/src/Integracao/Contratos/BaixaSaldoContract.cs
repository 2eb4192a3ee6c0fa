using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// Request to write off the stock of an output invoice, named by its order number (NotaFiscalSaidaService.AtualizarEstoque).
    /// </summary>
    public class BaixaSaldoContract : ContractBase
    {
        public int NumeroOrdem { get; set; }
    }
}
