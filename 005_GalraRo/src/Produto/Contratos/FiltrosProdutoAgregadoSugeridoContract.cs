using System.Runtime.Serialization;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// FiltrosProdutoAgregadoSugeridoContract
    /// </summary>
    [DataContract(Name = "filtrosProdutoAgregadoSugeridoContract")]
    public class FiltrosProdutoAgregadoSugeridoContract
    {
        #region Properties

        /// <summary>
        /// CodigoProdutoAnalisado
        /// </summary>
        [DataMember]
        public string CodigoProdutoAnalisado { get; set; }

        #endregion
    }
}
