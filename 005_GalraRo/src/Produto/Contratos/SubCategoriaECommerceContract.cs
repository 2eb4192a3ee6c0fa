using System.Runtime.Serialization;
using GalraRo.Core;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// SubCategoriaECommerceContract
    /// </summary>
    [DataContract]
    public class SubCategoriaECommerceContract : ContractBase
    {
        #region Properties

        /// <summary>
        /// Código da subcategoria no Integrador
        /// </summary>
        [DataMember]
        public int Codigo { get; set; }

        /// <summary>
        /// Descrição da subcategoria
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
