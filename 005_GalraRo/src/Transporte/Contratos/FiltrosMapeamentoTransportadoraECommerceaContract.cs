/*
 * Filters for searching mappings between a carrier named in an integration platform and a carrier
 * code in the ERP, by platform, optional branch, integrator name and ERP code.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core.Serialization;
using System.Runtime.Serialization;

namespace GalraRo.Transporte.Contratos
{
    /// <summary>
    /// Filtros para pesquisa de mapeamentos de transportadoras
    /// </summary>    
    public class FiltrosMapeamentoTransportadoraECommerceaContract : PesquisaPadraoIntegracaoContract
    {
        #region Properties
        [DataMember]
        public int OidPlataforma { get; set; }

        /// <summary>
        /// OidDadoAdicional carries SwaggerExclude and, unlike its neighbours, no DataMember.
        /// </summary>
        [SwaggerExclude]
        public int OidDadoAdicional { get; set; }

        /// <summary>
        /// OidFilial is nullable, so a search can leave the branch unset.
        /// </summary>
        [DataMember]
        public int? OidFilial { get; set; }

        [DataMember]
        public string NomeTransportadoraNoIntegrador { get; set; }

        [DataMember]
        public string CodigoTransportadoraNoERP { get; set; }
        
        #endregion
    }
}
