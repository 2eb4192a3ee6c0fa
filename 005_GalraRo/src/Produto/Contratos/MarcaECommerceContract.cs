using System.Runtime.Serialization;
using GalraRo.Core;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// MarcaECommerceContract
    /// </summary>
    [DataContract(Name = "MapeamentoMarcaECommerce")]
    public class MarcaECommerceContract : ContractBase
    {
        #region Properties

        /// <summary>
        /// Código da marca no Integrador
        /// </summary>
        [DataMember]
        public int Codigo { get; set; }

        /// <summary>
        /// Descrição da marca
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
