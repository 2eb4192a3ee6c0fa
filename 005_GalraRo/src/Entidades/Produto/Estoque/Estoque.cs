/*
 * Holds stock figures for one product at one branch, mapped from short JSON keys such as "codpro"
 * and "quant". The counts are decimal except QuantidadeRMA, a nullable double. The two undelivered
 * quantities are nullable, so an absent or null value stays distinct from zero.
 */
using GalraRo.Repositorios.Produto;
using GalraRo.Regras.Produto;
using GalraRo.Spring.Data;
using Newtonsoft.Json;


namespace GalraRo.Entidades.Produto.Estoque
{
    public class Estoque : DomainBase<Estoque, IProdutoRepository, IProdutoRules>
    {
        #region - Propriedades -

        [JsonProperty("codpro")]
        public string Codigo { get; set; }

        [JsonProperty("desc")]
        public string Descricao { get; set; }

        [JsonProperty("filial")]
        public string Filial { get; set; }

        [JsonProperty("qtdeped")]
        public decimal PedidosFornecedor { get; set; }

        [JsonProperty("entrexp")]
        public decimal? QtdeNaoEntregueExpedicao { get; set; }

        [JsonProperty("quant")]
        public decimal Quantidade { get; set; }

        [JsonProperty("quantidadedisponivel")]
        public decimal QuantidadeDisponivel { get; set; }

        [JsonProperty("qtdisplote")]
        public decimal QuantidadeDisponivelLote { get; set; }

        [JsonProperty("qtdetransito")]
        public decimal QuantidadeEmTransito { get; set; }

        [JsonProperty("entrfut")]
        public decimal? QuantidadeNaoEntregueFutura { get; set; }

        [JsonProperty("qtdereserv")]
        public decimal QuantidadeReservado { get; set; }

        /// <summary>
        /// There is no JsonProperty here, so this value is bound only by the key "QuantidadeRMA"
        /// itself.
        /// </summary>
        public double? QuantidadeRMA { get; set; }

        [JsonProperty("r")]
        public string R { get; set; }

        [JsonProperty("t")]
        public string T { get; set; }

        #endregion
    }
}
