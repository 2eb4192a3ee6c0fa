/*
 * Carries one product row of the markup result as plain data that Newtonsoft.Json fills through
 * the mapped keys. Every numeric field is a nullable double except CodigoItem and CodigoObjeto, so
 * a null or absent value in the payload stays null instead of becoming zero.
 */
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class ProdutoMarkup
    {
        /// <summary>
        /// When no exact key matches, Newtonsoft falls back to a case-insensitive match by default,
        /// so the capitals in these keys need not match the payload exactly.
        /// </summary>
        [JsonProperty("CodigoFabricante")]
        public string CodigoFabricante { get; set; }
        [JsonProperty("MarkupMinimo")]
        public double? MarkupMinimo { get; set; }
        [JsonProperty("customargem")]
        public double? CustoMargem { get; set; }
        [JsonProperty("precoatual")]
        public double? PrecoAtual { get; set; }
        [JsonProperty("markupreal")]
        public double? MarkupReal { get; set; }
        [JsonProperty("custoultimacompra")]
        public double? CustoUltimaCompra { get; set; }
        [JsonProperty("markupultimacompra")]
        public double? MarkupUltimaCompra { get; set; }
        /// <summary>
        /// The payload key codigoproduto fills Codigo.
        /// </summary>
        [JsonProperty("codigoproduto")]
        public string Codigo { get; set; }
        [JsonProperty("Unidade")]
        public string Unidade { get; set; }
        /// <summary>
        /// Non-nullable: an absent key leaves 0, while a JSON null makes deserialization fail.
        /// </summary>
        [JsonProperty("iditem")]
        public int CodigoItem { get; set; }
        [JsonProperty("idobjeto")]
        public int CodigoObjeto { get; set; }
        [JsonProperty("custoanterior")]
        public double? CustoAnterior { get; set; }
        [JsonProperty("custoatual")]
        public double? CustoAtual { get; set; }
        [JsonProperty("custoreal")]
        public double? CustoReal { get; set; }
        [JsonProperty("custoultpesquisa")]
        public double? CustoUltimaPesquisa { get; set; }
        [JsonProperty("descricao")]
        public string Descricao { get; set; }
        [JsonProperty("margemlucro")]
        public double? MargemLucro { get; set; }
        [JsonProperty("margemlucroanterior")]
        public double? MargemLucroAnterior { get; set; }
        [JsonProperty("margemlucroreal")]
        public double? MargemLucroReal { get; set; }
        [JsonProperty("margemlucrozeroporml")]
        public double? MargemLucroZeroPorMl { get; set; }
        [JsonProperty("markupanterior")]
        public double? MarkupAnterior { get; set; }
        [JsonProperty("markupbruto")]
        public double? MarkupBruto { get; set; }
        [JsonProperty("markupbrutovrpresente")]
        public double? MarkupBrutoValorPresente { get; set; }
        [JsonProperty("markupmargem")]
        public double? MarkupMargem { get; set; }
        /// <summary>
        /// Read from key markupatual.
        /// </summary>
        [JsonProperty("markupatual")]
        public double? MarkupMargemAtual { get; set; }
        [JsonProperty("markupmargempormargem")]
        public double? MarkupMargemPorMargem { get; set; }
        [JsonProperty("markupmargemvrpresente")]
        public double? MarkupMargemValorPresente { get; set; }
        /// <summary>
        /// Read from key markuprealpormagem.
        /// </summary>
        [JsonProperty("markuprealpormagem")]
        public double? MarkupRealPorImagem { get; set; }
        [JsonProperty("markuprealvrpresente")]
        public double? MarkupRealValorPresente { get; set; }
        [JsonProperty("precoanterior")]
        public double? PrecoAnterior { get; set; }
        [JsonProperty("precoatualvrpresente")]
        public double? PrecoAtualValorPresente { get; set; }
        [JsonProperty("precocompra")]
        public double? PrecoCompra { get; set; }
        [JsonProperty("precocustoml")]
        public double? PrecoCustoMl { get; set; }
        [JsonProperty("precoliqml")]
        public double? PrecoLiquidoMl { get; set; }
        [JsonProperty("precovendaml")]
        public double? PrecoVendaMl { get; set; }
        /// <summary>
        /// A double, so fractional quantities survive deserialization.
        /// </summary>
        [JsonProperty("quantidade")]
        public double? Quantidade { get; set; }
        [JsonProperty("markupultpesquisa")]
        public double? MarkupUltimaPesquisa { get; set; }
        [JsonProperty("precocompraultpesquisa")]
        public double? PrecoCompraUltimaPesquisa { get; set; }
        /// <summary>
        /// Payload keys not mapped in this class are ignored under default serializer settings.
        /// </summary>
        [JsonProperty("precovendaultpesquisa")]
        public double? PrecoVendaUltimaPesquisa { get; set; }
    }
}
