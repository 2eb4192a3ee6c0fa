/*
 * Defines the JSON shapes for early-payment (anticipation) requests, their reversal, and the
 * responses. Each request wrapper carries a list of per-installment items. Each response wrapper
 * holds, under "result", one entry per supplier and installment, with a success flag and a list of
 * code/description messages. JsonProperty attributes fix the wire names, so the C# names can
 * change without altering the JSON. The supplier bank-account and contact types carry no
 * attributes, so their JSON names follow their property names.
 */
using GalraRo.Comum.JsonConverters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{

    /// <summary>
    /// Outer shape of a ping response: the outcome sits under the "result" key and is read as a
    /// single success flag.
    /// </summary>
    public class RetornoPingAntecipaCapaContract
    {
        [JsonProperty(PropertyName ="result")]
        public RetornoPingAntecipaContract Resultado { get; set; }
    }

    public class RetornoPingAntecipaContract
    {
        [JsonProperty(PropertyName = "success")]
        public bool Sucesso { get; set; }
    }

    /// <summary>
    /// Result for one installment in an anticipation response. The supplier and installment ids
    /// identify which request item it answers.
    /// </summary>
    public class RetornoAntecipationPaymentOrderListaContract
    {        
        [JsonProperty(PropertyName = "supplierId")]
        public string SupplierId { get; set; }
        [JsonProperty(PropertyName = "paymentInstallmentId")]
        public string PaymentInstallmentId { get; set; }
        [JsonProperty(PropertyName = "success")]
        public bool Success { get; set; }
        [JsonProperty(PropertyName = "messages")]
        public IList <MessageRetornoAntecipaContract> Messages { get; set; }

        /// <summary>
        /// Creates the list on first use, because a response deserialized without "messages" leaves
        /// Messages null. Every call appends a new entry and does not check for duplicates.
        /// </summary>
        public void AdicionarMensagem(string codigo, string descricao)
        {
            if (Messages == null)
                Messages = new List<MessageRetornoAntecipaContract>();
            Messages.Add(new MessageRetornoAntecipaContract()
            {
                Codigo = codigo,
                Descricao = descricao
            });
        }
    }

    /// <summary>
    /// Response wrapper: the "result" array maps to one list entry per installment processed.
    /// </summary>
    public class RetornoAntecipationPaymentOrderCapaContract
    {
        [JsonProperty(PropertyName = "result")]
        public IList<RetornoAntecipationPaymentOrderListaContract> Antecipacoes { get; set; }
    }

    /// <summary>
    /// Reversal response wrapper. It uses the same "result" key as the anticipation response, but
    /// with Portuguese-named list entries.
    /// </summary>
    public class RetornoRevertAntecipationPaymentOrderCapaContract
    {
        [JsonProperty(PropertyName = "result")]
        public IList<RetornoRevertAntecipationPaymentOrderListaContract> Pagamentos { get; set; }
    }
    public class MessageRetornoAntecipaContract
    {
        /// <summary>
        /// Allows creation without arguments, as the object initializers in both AdicionarMensagem
        /// methods do.
        /// </summary>
        public MessageRetornoAntecipaContract() { }

        public MessageRetornoAntecipaContract(string codigo, string descricao)
        {
            Codigo = codigo;
            Descricao = descricao;
        }

        [JsonProperty(PropertyName = "code")]
        public string Codigo { get; set; }
        [JsonProperty(PropertyName = "description")]
        public string Descricao { get; set; }
    }

    /// <summary>
    /// Uses the same JSON keys as RetornoAntecipationPaymentOrderListaContract under different C#
    /// names, so both deserialize the same payload shape.
    /// </summary>
    public class RetornoRevertAntecipationPaymentOrderListaContract
    {
        [JsonProperty(PropertyName = "supplierId")]
        public string OidFornecedor { get; set; }
        [JsonProperty(PropertyName = "paymentInstallmentId")]
        public string OidContaPagar { get; set; }
        [JsonProperty(PropertyName = "success")]
        public bool Sucesso { get; set; }
        [JsonProperty(PropertyName = "messages")]
        public IList<MessageRetornoAntecipaContract> Mensagem { get; set; }
        /// <summary>
        /// Creates the list lazily, as in the anticipation result, so a null "messages" can still
        /// collect entries. Duplicates are appended as given.
        /// </summary>
        public void AdicionarMensagem(string codigo, string descricao)
        {
            if (Mensagem == null)
                Mensagem = new List<MessageRetornoAntecipaContract>();
            Mensagem.Add(new MessageRetornoAntecipaContract()
            {
                Codigo = codigo,
                Descricao = descricao
            });
        }
    }
    /// <summary>
    /// One installment to revert, identified by buyer, supplier, installment and capital source. It
    /// also carries the original due date and net value.
    /// </summary>
    public class RevertAntecipationPaymentOrderListaContract
    {
        [JsonProperty(PropertyName = "buyerId")]
        public string OidEmpresa { get; set; }
        [JsonProperty(PropertyName = "supplierId")]
        public string OidFornecedor { get; set; }
        [JsonProperty(PropertyName = "paymentInstallmentId")]
        public string OidContaPagar { get; set; }
        /// <summary>
        /// Unlike OriginalDueDate in AntecipationPaymentOrderListaContract, this date is written
        /// through OnlyDateConverter rather than the default DateTime format.
        /// </summary>
        [JsonProperty(PropertyName = "originalDueDate")]
        [JsonConverter(typeof(OnlyDateConverter))]
        public DateTime VencimentoOriginal { get; set; }
        [JsonProperty(PropertyName = "originalNetValue")]
        public decimal ValorLiquidoOriginal { get; set; }
        [JsonProperty(PropertyName = "capitalSourceId")]
        public string OidOrigemDoCapital { get; set; }
    }
    /// <summary>
    /// Request wrapper: the items travel under the "revertAntecipationPaymentOrders" key.
    /// </summary>
    public class RevertAntecipationPaymentOrderCapaContract
    {
        [JsonProperty(PropertyName = "revertAntecipationPaymentOrders")]
        public IList<RevertAntecipationPaymentOrderListaContract> Pagamentos { get; set; }

    }
    /// <summary>
    /// One installment to anticipate. It carries both the original and the early due date and
    /// values. Nothing here enforces a relation between the net values, the rate and the discount,
    /// so each must be set consistently by the caller.
    /// </summary>
    public class AntecipationPaymentOrderListaContract
    {
        [JsonProperty(PropertyName = "buyerId")]
        public string BuyerId { get; set; }
        [JsonProperty(PropertyName = "supplierId")]
        public string SupplierId { get; set; }
        [JsonProperty(PropertyName = "paymentInstallmentId")]
        public string PaymentInstallmentId { get; set; }
        /// <summary>
        /// Uses no converter, so both dates keep the serializer's default DateTime format,
        /// including time.
        /// </summary>
        [JsonProperty(PropertyName = "originalDueDate")]
        public DateTime OriginalDueDate { get; set; }
        [JsonProperty(PropertyName = "earlyDueDate")]
        public DateTime EarlyDueDate { get; set; }
        [JsonProperty(PropertyName = "originalNetValue")]
        public decimal OriginalNetValue { get; set; }
        [JsonProperty(PropertyName = "discountRate")]
        public decimal DiscountRate { get; set; }
        [JsonProperty(PropertyName = "discountAmount")]
        public decimal DiscountAmount { get; set; }
        [JsonProperty(PropertyName = "earlyNetValue")]
        public decimal EarlyNetValue { get; set; }
        [JsonProperty(PropertyName = "capitalSourceId")]
        public string CapitalSourceId { get; set; }
        [JsonProperty(PropertyName = "barCode")]
        public string BarCode { get; set; }
    }

    /// <summary>
    /// Has no JsonProperty attributes, so the JSON names are the property names themselves.
    /// </summary>
    public class BankAccountsSupplierContract
    {
        public string Bank { get; set; }
        public string Agency { get; set; }
        public string Account { get; set; }
        public bool Default { get; set; }

    }

    /// <summary>
    /// As with the bank-account type, the JSON names come straight from the property names.
    /// </summary>
    public class ContactSupplierContract
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
        public bool Default { get; set; }

    }

    /// <summary>
    /// Request wrapper: the items travel under the "antecipationPaymentOrders" key.
    /// </summary>
    public class AntecipationPaymentOrderCapaContract
    {

        [JsonProperty(PropertyName = "antecipationPaymentOrders")]
        public IList<AntecipationPaymentOrderListaContract> AntecipationPaymentOrders { get; set; }
    }
}
