/*
 * Fiscal document (entry invoice) nested in the Antecipa invoice JSON. It maps order number,
 * invoice number, access key, arrival date and amounts to English keys, and it keeps the source
 * document id hidden.
 */
using GalraRo.Comum.JsonConverters;
using Newtonsoft.Json;
using System;

namespace GalraRo.Financeiro.Contratos
{
    public class InvoiceNotaEntradaAntecipaContract
    {
        /// <summary>
        /// The JSON id is the order number string, not a numeric Oid as in the other Antecipa
        /// contracts.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string NumeroDeOrdem { get; set; }

        [JsonProperty(PropertyName = "number")]
        public string Numero { get; set; }

        [JsonProperty(PropertyName = "nfAccessKey")]
        public string ChaveNFe { get; set; }

        /// <summary>
        /// The arrival date is sent as issueDate through OnlyDateConverter; a null date stays
        /// nullable.
        /// </summary>
        [JsonProperty(PropertyName = "issueDate")]
        [JsonConverter(typeof(OnlyDateConverter))]
        public DateTime? DataChegada { get; set; }

        [JsonProperty(PropertyName = "grossAmount")]
        public decimal Valor { get; set; }

        /// <summary>
        /// Gross, tax and net values are set independently; no code here computes netValue from the
        /// other two.
        /// </summary>
        [JsonProperty(PropertyName = "taxAmount")]
        public decimal ImpostosRetidos { get; set; }

        [JsonProperty(PropertyName = "netValue")]
        public decimal ValorLiquido { get; set; }

        /// <summary>
        /// Source document id, hidden from the JSON.
        /// </summary>
        [JsonIgnore]
        public int OidDocumentoOrigem { get; set; }
    }
}
