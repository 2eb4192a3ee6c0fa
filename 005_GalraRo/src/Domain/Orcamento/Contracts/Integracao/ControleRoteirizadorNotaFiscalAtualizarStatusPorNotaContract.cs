/*
 * Status update keyed by order number, which also keeps the JSON that was sent to the router.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class ControleRoteirizadorNotaFiscalAtualizarStatusPorNotaContract : GalraRo.Core.ContractBase
    {
        public int NumeroOrdem { get; set; }
        public int OidStatus { get; set; }
        public string Observacao { get; set; }
        public string JsonEnviadoRoteirizador { get; set; }
    }
}
