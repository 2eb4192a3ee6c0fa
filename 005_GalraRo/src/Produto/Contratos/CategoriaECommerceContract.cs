using System.Runtime.Serialization;
using GalraRo.Core;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Dados que serão mapeados do integrador para o ERP
    /// </summary>
    [DataContract(Name = "MapeamentoCategoriaECommerce")]
    public class CategoriaECommerceContract : ContractBase
    {
        #region Properties

        /// <summary>
        /// Código da categoria no Integrador
        /// </summary>
        [DataMember]
        public int Codigo { get; set; }

        /// <summary>
        /// Descrição da categoria
        /// </summary>
        [DataMember]
        public string Descricao { get; set; }

        /// <summary>
        /// Id da plataforma que esta sendo integrada
        /// </summary>
        [DataMember]
        public int OidPlataforma { get; set; }

        /// <summary>
        /// Id da categoria pai
        /// </summary>
        [DataMember]
        public int IdCategoriaPai { get; set; }

        #endregion
    }
}
