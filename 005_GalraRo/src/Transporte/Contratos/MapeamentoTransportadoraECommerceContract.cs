using GalraRo.Comum.Contratos;
using GalraRo.Core;
using System.Runtime.Serialization;

namespace GalraRo.Transporte.Contratos
{
    /// <summary>
    /// Dados que serão mapeados do integrador para o ERP
    /// </summary>
    [DataContract(Name = "MapeamentoCategoriaTransportadora")]
    public class MapeamentoTransportadoraECommerceContract : ContractBase
    {
        #region Properties

        /// <summary>
        /// Links a carrier name in the store integrator to a carrier code in the ERP.
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int OidPlataforma { get; set; }

        [DataMember]
        public int OidDadoAdicional { get; set; }

        /// <summary>
        /// Non-nullable here while the filter makes it optional; an unset value serializes as 0.
        /// </summary>
        [DataMember]
        public int OidFilial { get; set; }

        /// <summary>
        /// Nome da transportadora no integrador
        /// </summary>
        [DataMember]
        public string NomeTransportadoraNoIntegrador { get; set; }

        /// <summary>
        /// Codigo da transportadora no ERP
        /// </summary>
        [DataMember]
        public string CodigoTransportadoraNoERP { get; set; }

        #endregion
    }
}
