/*
 * Three credit release situations as text, matching the three passwords of
 * AprovacaoCreditoContract.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class SituacaoAprovacaoCreditoContract : ContractBase
    {
        public string SituacaoLiberacaoBloqueio { get; set; }
        public string SituacaoLiberacaoMaiorAtraso { get; set; }
        public string SituacaoLiberacaoLimite { get; set; }
    }
}
