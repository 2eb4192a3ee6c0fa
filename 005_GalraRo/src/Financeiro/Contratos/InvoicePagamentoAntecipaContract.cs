/*
 * Payment installment nested in the Antecipa invoice JSON. It carries due and payment dates,
 * barcode, currency, method, status and a breakdown of gross, discount, tax, interest, fine, net
 * and paid amounts. Dates are written through OnlyDateConverter. Ids, source links, forecast
 * status, update time, supplier and representative stay internal through JsonIgnore.
 */
using GalraRo.Core;
using GalraRo.Comum.JsonConverters;
using Newtonsoft.Json;
using System;

namespace GalraRo.Financeiro.Contratos
{
    public class InvoicePagamentoAntecipaContract
    {
        /// <summary>
        /// Serializes Oid as text, for example 7 becomes "7". It has no setter, so JSON read back
        /// cannot fill it.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get
            {
                return Oid.ToString();
            }
        }

        [JsonIgnore]
        public int Oid { get; set; }

        /// <summary>
        /// The installment number is sent as a string.
        /// </summary>
        [JsonProperty(PropertyName = "number")]
        public string NumeroParcela { get; set; }

        /// <summary>
        /// A non-nullable due date, so an unset value is written from DateTime.MinValue through
        /// OnlyDateConverter.
        /// </summary>
        [JsonProperty(PropertyName = "dueDate")]
        [JsonConverter(typeof(OnlyDateConverter))]
        public DateTime DataVencimento { get; set; }

        [JsonProperty(PropertyName = "barCode")]
        public string CodigoDeBarra { get; set; }

        [JsonProperty(PropertyName = "currency")]
        public string Moeda { get; set; }

        /// <summary>
        /// The description key carries CodigoItem, the same value the header sends as number.
        /// </summary>
        [JsonProperty(PropertyName = "description")]
        public string CodigoItem { get; set; }

        /// <summary>
        /// The payment method is the document type name. OidTipoDocumento below holds its id and is
        /// not sent.
        /// </summary>
        [JsonProperty(PropertyName = "paymentMethod")]
        public string TipoDocumento { get; set; }

        /// <summary>
        /// Status is sent as given. CodigoSituacaoPrevisao is a separate hidden code, and nothing
        /// here ties the two together.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Situacao { get; set; }

        [JsonProperty(PropertyName = "grossAmount")]
        public decimal Valor { get; set; }

        /// <summary>
        /// Discount, tax, interest, fine and net amounts are independent fields; none is derived
        /// from the others here.
        /// </summary>
        [JsonProperty(PropertyName = "discountAmount")]
        public decimal ValorDesconto { get; set; }

        [JsonProperty(PropertyName = "taxAmount")]
        public decimal ValorImpostoRetido { get; set; }

        [JsonProperty(PropertyName = "interestAmount")]
        public decimal ValorJuros { get; set; }

        [JsonProperty(PropertyName = "fineAmount")]
        public decimal ValorMulta { get; set; }

        [JsonProperty(PropertyName = "netValue")]
        public decimal ValorLiquido { get; set; }

        /// <summary>
        /// Nullable, so an unpaid installment can leave it null, while paymentValue is a plain
        /// decimal that defaults to 0.
        /// </summary>
        [JsonProperty(PropertyName = "paymentDate")]
        [JsonConverter(typeof(OnlyDateConverter))]
        public DateTime? DataPagamento { get; set; }

        [JsonProperty(PropertyName = "paymentValue")]
        public decimal ValorPagamento { get; set; }

        /// <summary>
        /// Internal ids and codes that are not part of the JSON payload.
        /// </summary>
        [JsonIgnore]
        public int OidTipoDocumento { get; set; }

        [JsonIgnore]
        public int OidDocumentoOrigem { get; set; }

        [JsonIgnore]
        public int OidDocumentoOrigemConsolidacao { get; set; }

        [JsonIgnore]
        public int CodigoSituacaoPrevisao { get; set; }

        /// <summary>
        /// Hidden here, unlike the header's AtualizadoEm, which is sent as lastUpdate.
        /// </summary>
        [JsonIgnore]
        public DateTime AtualizadoEm { get; set; }

        [JsonIgnore]
        public int OidFornecedor { get; set; }

        [JsonIgnore]
        public int OidRepresentante { get; set; }
    }
}
