using GalraRo.Core;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Entidade SituacaoOrcamento.
    /// </summary>
    public class SituacaoOrcamento : ObjectBase
    {
        #region Propriedades

        /// <summary>
        /// ID situacao.
        /// </summary>
        public virtual int Codigo { get; set; }

        /// <summary>
        /// Descrição situacao.
        /// </summary>
        [JsonProperty(PropertyName = "descricao")]
        public virtual string Descricao { get; set; }

        /// <summary>
        /// Código da situação.
        /// </summary>
        [JsonProperty(PropertyName = "situacao")]
        public virtual string Situacao { get; set; }

        #endregion
    }
}
