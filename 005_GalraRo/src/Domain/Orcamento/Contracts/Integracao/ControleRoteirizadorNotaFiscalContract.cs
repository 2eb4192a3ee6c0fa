/*
 * Routing control record for one invoice item: status, note, sent JSON, and an optional manifest
 * and router event. The last three fields are nullable, so they may be unset.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class ControleRoteirizadorNotaFiscalContract : GalraRo.Core.ContractBase
    {
        public int NumeroOrdem { get; set; }
        public int IDItemNotaFiscal { get; set; }
        public int OidStatus { get; set; }
        public string Observacao { get; set; }
        public string JsonEnviadoRoteirizador { get; set; }
        public int? IDRomaneioRoteirizador { get; set; }
        public int? CodigoEventoRoteirizador { get; set; }
        public string DescricaoEventoRoteirizador { get; set; }
    }
}
