/*
 * Integration control record: integration, operation, status and error type ids, primary and
 * related keys as text, a note, and a link to a master record of the same type.
 */
using GalraRo.Core;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class ControleIntegracaoContract : ContractBase
    {
        public int OidIntegracao { get; set; }
        public string ChavePrimaria { get; set; }
        public string ChavePrimariaRelacionada { get; set; }
        public int OidOperacao { get; set; }
        public int OidStatus { get; set; }
        public int IdTipoErro { get; set; }
        public string Observacao { get; set; }
        public ControleIntegracaoContract ControleIntegracaoMestre { get; set; }
    }
}
