using System.Runtime.Serialization;
using GalraRo.Core;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// DepartamentoECommerceContract
    /// </summary>
    [DataContract(Name = "MapeamentoDepartamentoECommerce")]
    public class DepartamentoECommerceContract : ContractBase
    {
        #region Properties

        /// <summary>
        /// Código do departamento no Integrador
        /// </summary>
        [DataMember]
        public int Codigo { get; set; }

        /// <summary>
        /// Descrição do departamento
        /// </summary>
        [DataMember]
        public string Descricao { get; set; }

        /// <summary>
        /// Id da plataforma que esta sendo integrada
        /// </summary>
        [DataMember]
        public int OidPlataforma { get; set; }

        #endregion
    }
}
