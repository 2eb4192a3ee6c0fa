using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Entidade de SituacaoVenda.
    /// </summary>
    public class SituacaoVenda : DomainBaseNoRules<SituacaoVenda, IOrcamentoRepository>
    {
        #region Propriedades
        /// <summary>
        /// Código.
        /// </summary>
        [JsonProperty(PropertyName = "situacao")]
        public string Codigo { get; set; }

        /// <summary>
        /// Descrição.
        /// </summary>
        [JsonProperty(PropertyName = "descricao")]
        public string Descricao { get; set; }

        #endregion
    }
}
