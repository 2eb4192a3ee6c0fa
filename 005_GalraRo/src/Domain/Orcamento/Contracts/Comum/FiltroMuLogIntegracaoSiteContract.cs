/*
 * Search filter for integration log entries that adds a platform id and an object name to the
 * shared PesquisaPadraoContract fields.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    public class FiltroMuLogIntegracaoSiteContract : GalraRo.Comum.Contratos.PesquisaPadraoContract
    {
        public int OidPlataforma { get; set; }
        public string Objeto { get; set; }
    }
}
