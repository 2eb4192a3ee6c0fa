/*
 * Holds one delivery option of a budget as read from JSON. The delivery type code sits in
 * TipoEntrega, and its description is resolved on demand through the TipoEntrega repository.
 */
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class TipoEntregaOrcamento : DomainBaseNoRules<TipoEntregaOrcamento, ITipoEntregaOrcamentoRepository>
    {
        #region Campos Privados

        /// <summary>
        /// Caches the looked-up description once a non-empty one has been found.
        /// </summary>
        private string _descricaoTipoEntrega;

        #endregion
        #region Propriedades
        [JsonProperty(PropertyName = "carga")]
        public string Carga { get; set; }
        [JsonProperty(PropertyName = "codigo")]
        public string Codigo { get; set; }
        [JsonProperty(PropertyName = "idobjetoitem")]
        public int CodigoObjetoItem { get; set; }
        [JsonProperty(PropertyName = "descricao")]
        public string Descricao { get; set; }
        public string DescricaoTipoEntrega
        {
            get
            {
                // An empty or null TipoEntrega code yields null. A missing record also yields null
                // and is not cached, so each later read queries the repository again.
                if (!string.IsNullOrEmpty(_descricaoTipoEntrega))
                    return _descricaoTipoEntrega;
                if (string.IsNullOrEmpty(TipoEntrega))
                    return null;

                var objTipoEntrega = DomainBaseNoRules<TipoEntrega, ITipoEntregaRepository>.Repository.Obter(TipoEntrega);
                return objTipoEntrega == null ? null : _descricaoTipoEntrega = objTipoEntrega.Descricao;
            }
        }
        /// <summary>
        /// OpcaoEntrega takes the JSON key tipoentrega, while the key entrega fills TipoEntrega,
        /// the code used for the description lookup.
        /// </summary>
        [JsonProperty(PropertyName = "tipoentrega")]
        public string OpcaoEntrega { get; set; }
        [JsonProperty(PropertyName = "pesototal")]
        public double PesoTotal { get; set; }
        [JsonProperty(PropertyName = "quantidade")]
        public double Quantidade { get; set; }
        [JsonProperty(PropertyName = "entrega")]
        public string TipoEntrega { get; set; }
        #endregion
    }
}
