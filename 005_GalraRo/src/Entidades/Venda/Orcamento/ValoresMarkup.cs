/*
 * Carries markup, margin, cost and commission figures deserialized from JSON, with no logic of its
 * own. Every value is a nullable double, so a key absent from the payload stays null instead of
 * becoming 0.
 */
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Representa os valores de Markup.
    /// </summary>
    public class ValoresMarkup
    {
        #region Properties

        [JsonProperty(PropertyName = "Comissao")]
        public double? Comissao { get; set; }

        [JsonProperty(PropertyName = "Contribuicao")]
        public double? Contribuicao { get; set; }

        [JsonProperty(PropertyName = "CustoOrcamento")]
        public double? CustoOrcamento { get; set; }

        /// <summary>
        /// Several JSON keys are shorter than, or differ from, the property names; here
        /// CustoUltPesq maps to CustoUltimaPesquisa. Renaming a property keeps the mapping only
        /// while its JsonProperty name is unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "CustoUltPesq")]
        public double? CustoUltimaPesquisa { get; set; }

        /// <summary>
        /// The key is MakupMargemZero exactly as written, and the payload must use that same
        /// spelling.
        /// </summary>
        [JsonProperty(PropertyName = "MakupMargemZero")]
        public double? MakupMargemZero { get; set; }

        [JsonProperty(PropertyName = "MargemLucro")]
        public double? MargemLucro { get; set; }

        [JsonProperty(PropertyName = "MargemLucroReal")]
        public double? MargemLucroReal { get; set; }

        [JsonProperty(PropertyName = "MarkupAnterior")]
        public double? MarkupAnterior { get; set; }

        [JsonProperty(PropertyName = "MarkupAtual")]
        public double? MarkupAtual { get; set; }

        [JsonProperty(PropertyName = "MarkupBruto")]
        public double? MarkupBruto { get; set; }

        [JsonProperty(PropertyName = "MarkupBrutoAVista")]
        public double? MarkupBrutoAVista { get; set; }

        [JsonProperty(PropertyName = "MarkupReal")]
        public double? MarkupReal { get; set; }

        [JsonProperty(PropertyName = "MarkupRealPorML")]
        public double? MarkupRealPorMl { get; set; }

        /// <summary>
        /// The key MarkupRealVrPresente maps to MarkupRealValorPresente.
        /// </summary>
        [JsonProperty(PropertyName = "MarkupRealVrPresente")]
        public double? MarkupRealValorPresente { get; set; }

        [JsonProperty(PropertyName = "PrecoVendaLiquida")]
        public double? PrecoVendaLiquida { get; set; }

        /// <summary>
        /// Keys starting with Tot map to properties starting with Total.
        /// </summary>
        [JsonProperty(PropertyName = "TotMargemLucroAnterior")]
        public double? TotalMargemLucroAnterior { get; set; }

        [JsonProperty(PropertyName = "TotMargemLucroMargemZero")]
        public double? TotalMargemLucroMargemZero { get; set; }

        [JsonProperty(PropertyName = "TotVrPresente")]
        public double? TotalValorPresente { get; set; }

        [JsonProperty(PropertyName = "MarkupUltPesq")]
        public double? MarkupUltimaPesquisa { get; set; }

        #endregion
    }
}
