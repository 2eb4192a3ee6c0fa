using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    /// <summary>
    /// An integrator's setting (Transform of ParametrizacaoIntegracaoTerceiros): the parameter and its value, stored as text.
    /// </summary>
    public class ParametrizacaoIntegracaoTerceirosContract : ContractBase
    {
        public int Id { get; set; }
        public int OidIntegrador { get; set; }
        public int IdParametro { get; set; }
        public string Valor { get; set; }
    }
}
