/*
 * Releases pending issues when saving a budget identified by number, with a reason, the release
 * and seller passwords and the change sequence.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class LiberarPendenciasSalvarOrcamentoContract : ContractBase
    {
        public string MotivoLiberacaoPendencia { get; set; }
        public int NumeroOrcamento { get; set; }
        public string SenhaLiberacaoPendencia { get; set; }
        public string SenhaVendedor { get; set; }
        public int SequencialAlteracao { get; set; }
    }
}
