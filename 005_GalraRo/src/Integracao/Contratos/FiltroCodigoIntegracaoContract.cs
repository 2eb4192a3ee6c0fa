/*
 * Search filter for integration codes: the standard search fields plus the integration type,
 * additional-data type and partner code.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    public class FiltroCodigoIntegracaoContract : PesquisaPadraoContract
    {
        public int TipoIntegracao { get; set; }
        public int TipoDadoAdicionalIntegracao { get; set; }
        public string CodigoParceiro { get; set; }
    }
}
