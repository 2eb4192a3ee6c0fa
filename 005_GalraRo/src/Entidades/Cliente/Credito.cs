/*
 * Holds one credit record of a customer, typed against the customer repository and rules.
 * Available credit is a double, while total and used credit are nullable decimals, so combining
 * them needs explicit conversion.
 */
using Newtonsoft.Json;
using GalraRo.Comum;
using GalraRo.Regras.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Entidades.Cliente
{
    public class Credito : DomainBase<Credito, IClienteRepository, IClienteRules>
    {
        #region Propriedades
        /// <summary>
        /// Codigo is read from and written to JSON under the key oid; the other properties keep
        /// their own names.
        /// </summary>
        [JsonProperty("oid")]
        public int Codigo { get; set; }
        public double CreditoDisponivel { get; set; }
        public Nullable<decimal> CreditoTotal { get; set; }
        public Nullable<decimal> CreditoUtilizado { get; set; }
        public DateTime DataVencimento { get; set; }
        public string Numero { get; set; }
        public string Serie { get; set; }
        public Nullable<int> NumeroVias { get; set; }
        public bool VencidoParaImpressao { get; set; }
        public string FormaDePagar { get; set; }
        public string Formula { get; set; }
        #endregion

        #region Contrutor
        public Credito()
        {
        }
        #endregion
    }
}
