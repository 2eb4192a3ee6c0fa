/*
 * Describes a supplier with Map attributes that name the source fields, plus nested addresses,
 * contacts and bank accounts. The raw CnpjCpf is kept out of JSON, and only the unformatted
 * Document appears on the wire. The grouped-load contract holds a load number and its item list.
 */
using GalraRo.Comum.JsonConverters;
using GalraRo.Core;
using GalraRo.Core.Reflection;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class SupplierContract
    {
        [Map("Codigo")]
        public string Id { get; set; }
        [Map("Nome")]
        public string Name { get; set; }
        [Map("RazaoSocial")]
        public string CorporateName { get; set; }
        [JsonIgnore]
        [Map("CnpjCpf")]
        public string CnpjCpf { get; set; }
        /// <summary>
        /// Read-only: it is computed from CnpjCpf through RemoveFormatacaoCpfCNpj on each read. If
        /// CnpjCpf is null, the result is null.
        /// </summary>
        public string Document
        {
            get { return CnpjCpf?.RemoveFormatacaoCpfCNpj(); }
        }

        /// <summary>
        /// Written through a custom converter instead of the default DateTime format.
        /// </summary>
        [Map("AtualizadoEm")]
        [JsonConverter(typeof(ConterDataParaAnoDiaMesHoraMinutoSegundo))]
        public DateTime LastUpdate { get; set; }
        public IList<AddressSupplierContract> Addresses { get; set; }
        public IList<ContactSupplierContract> Contacts { get; set; }
        public IList<BankAccountsSupplierContract> BankAccounts { get; set; }
        /// <summary>
        /// The int copy of Codigo, kept out of JSON so that only the string Id is sent.
        /// </summary>
        [JsonIgnore]
        [Map("Codigo")]
        public int Oid { get; set; }

    }

    /// <summary>
    /// Groups the items of one load. RowsCount, RowNumber and IdItemFaturado are kept out of JSON.
    /// </summary>
    public class CargaIntegracaoProdutoAgrupadoContract
    {
        [JsonIgnore]
        public int RowsCount { get; set; }
        [JsonIgnore]
        public long RowNumber { get; set; }

        public int NumeroCarga { get; set; }
        public int VeioDaControleIntegracao { get; set; }
        public List<ItemCargaIntegracaoProdutoAgrupadoContract> Itens { get; set; }
        [JsonIgnore]
        public int IdItemFaturado { get; set; }
    }
}
