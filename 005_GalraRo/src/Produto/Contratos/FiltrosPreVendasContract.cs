using GalraRo.Comum.Contratos;
using System.Runtime.Serialization;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// FiltrosPreVendasContract
    /// </summary>
    [DataContract]
    public class FiltrosPreVendasContract : PesquisaPadraoContract
    {
        #region Properties

        /// <summary>
        /// Texto a localizar
        /// </summary>
        [DataMember]
        public string Localizar { get; set; }

        #endregion
    }
}
