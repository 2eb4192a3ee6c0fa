/*
 * Holds a delivery type's code and description under the JSON keys codigo and descricao, with
 * lookups through ITipoEntregaRepository.
 */
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class TipoEntrega : DomainBaseNoRules<TipoEntrega, ITipoEntregaRepository>
    {
        #region Propriedades
        [JsonProperty(PropertyName = "codigo")]
        public string Codigo { get; set; }
        [JsonProperty(PropertyName = "descricao")]
        public string Descricao { get; set; }
        #endregion
    }
}
