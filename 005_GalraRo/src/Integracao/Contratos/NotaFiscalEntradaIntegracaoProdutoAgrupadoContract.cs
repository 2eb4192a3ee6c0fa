using System.Collections.Generic;

namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// An entry invoice for an integration whose items of the same product and unit are merged
    /// into one (NotaFiscalEntradaService.ListarNotaComIntegracaoAgrupandoProdutos).
    /// </summary>
    public class NotaFiscalEntradaIntegracaoProdutoAgrupadoContract : NotaFiscalEntradaIntegracaoContract
    {
        public new List<ItemNotaFiscalEntradaIntegracaoContract> Itens { get; set; }
    }
}
