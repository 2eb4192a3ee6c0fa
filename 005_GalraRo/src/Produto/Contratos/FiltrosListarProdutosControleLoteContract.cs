using GalraRo.Comum.Contratos;
using System.Runtime.Serialization;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// FiltrosListarProdutosControleLoteContract
    /// </summary>
    [DataContract]
    public class FiltrosListarProdutosControleLoteContract : PesquisaPadraoContract
    {
        #region Properties

        /// <summary>
        /// Identificador do Orçamento
        /// </summary>
        [DataMember]
        public string IdentificadorOrcamento { get; set; }

        #endregion
    }
}
