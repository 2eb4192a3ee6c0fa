using GalraRo.Comum.Contratos;
using System.Runtime.Serialization;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// FiltrosListarOrfertasContract
    /// </summary>
    [DataContract]
    public class FiltrosListarOrfertasContract : PesquisaPadraoWMSContract
    {
        #region Properties

        /// <summary>
        /// Código de Produto
        /// </summary>
        [DataMember]
        public string CodigoProduto { get; set; }

        /// <summary>
        /// Código Filial
        /// </summary>
        [DataMember]
        public string CodigoFilial { get; set; }

        /// <summary>
        /// Código Área de Venda
        /// </summary>
        [DataMember]
        public string CodigoAreaVenda { get; set; }

        #endregion
    }
}
