/*
 * Invoice header sent as JSON in the Antecipa format. Newtonsoft attributes rename fields to
 * English keys and hide internal ones. Buyer and supplier ids and documents are computed from the
 * hidden int ids and CNPJ strings. The nested fiscal-document and installment lists serialize
 * through their own contracts. Consolidation and paging fields stay local and never reach the
 * JSON.
 */
using GalraRo.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalraRo.Financeiro.Contratos
{
    public class InvoiceCapaAntecipaContract
    {
        /// <summary>
        /// Serializes Oid as text, so Oid 42 is written as "42". With no setter, JSON read back
        /// cannot fill it, so set Oid instead.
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
        /// The item code is sent as the invoice number.
        /// </summary>
        [JsonProperty(PropertyName = "number")]
        public string CodigoItem { get; set; }

        /// <summary>
        /// The buyer id is OidEmpresa turned into text in the same way.
        /// </summary>
        [JsonProperty(PropertyName = "buyerId")]
        public string BuyerId
        {
            get
            {
                return OidEmpresa.ToString();
            }
        }

        [JsonIgnore]
        public int OidEmpresa { get; set; }

        [JsonIgnore]
        public string CnpjEmpresa { get; set; }

        /// <summary>
        /// Sends CnpjEmpresa with its formatting removed by RemoveFormatacaoCpfCNpj. A null CNPJ
        /// gives null through ?. and does not throw.
        /// </summary>
        [JsonProperty(PropertyName = "buyerDocument")]
        public string BuyerDocument
        {
            get
            {
                return CnpjEmpresa?.RemoveFormatacaoCpfCNpj();
            }
        }

        /// <summary>
        /// The supplier id is OidEmitente as text.
        /// </summary>
        [JsonProperty(PropertyName = "supplierId")]
        public string SupplierId
        {
            get
            {
                return OidEmitente.ToString();
            }
        }

        [JsonIgnore]
        public int OidEmitente { get; set; }

        [JsonIgnore]
        public string CnpjEmitente { get; set; }

        /// <summary>
        /// Like BuyerDocument, but for CnpjEmitente; null passes through as null.
        /// </summary>
        [JsonProperty(PropertyName = "supplierDocument")]
        public string SupplierDocument
        {
            get
            {
                return CnpjEmitente?.RemoveFormatacaoCpfCNpj();
            }
        }

        /// <summary>
        /// No OnlyDateConverter is applied here, unlike the nested contracts, so issueDate and
        /// lastUpdate use the serializer's default full date-time form.
        /// </summary>
        [JsonProperty(PropertyName = "issueDate")]
        public DateTime CriadoEm { get; set; }

        [JsonProperty(PropertyName = "lastUpdate")]
        public DateTime AtualizadoEm { get; set; }
        
        [JsonProperty(PropertyName = "amount")]
        public decimal Valor { get; set; }

        /// <summary>
        /// Lists are written as given; a null list serializes as null, not as an empty array.
        /// </summary>
        [JsonProperty(PropertyName = "fiscalDocuments")]
        public List<InvoiceNotaEntradaAntecipaContract> NotasFiscais { get; set; }

        [JsonProperty(PropertyName = "paymentInstallments")]
        public List<InvoicePagamentoAntecipaContract> Pagamentos { get; set; }

        /// <summary>
        /// Consolidation act id and source ids are kept for internal use and hidden from the JSON.
        /// </summary>
        [JsonIgnore]
        public int OidAtoConsolidacao { get; set; }

        [JsonIgnore]
        public List<int> OrigemConsolidacao { get; set; }

        /// <summary>
        /// Paging values hidden from the JSON payload.
        /// </summary>
        [JsonIgnore]
        public int RowsCount { get; set; }

        [JsonIgnore]
        public long RowNumber { get; set; }

        [JsonIgnore]
        public long TotalRecords { get; set; }
    }
}
