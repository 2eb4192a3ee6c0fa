/*
 * Status update for one carrier code, with an optional note.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class ControleRoteirizadorTransportadoraContract : GalraRo.Core.ContractBase
    {
        public string CodigoTransportadora { get; set; }
        public int OidStatus { get; set; }
        public string Observacao { get; set; }

    }
}
